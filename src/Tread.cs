/*
 * Computes motion values once: a one-cycle sine table for bobbing, plus jump gravity and launch
 * speed from a target height and time to peak.
 */
using Godot;

public class Tread : Node2D {

  public static float[] GetSinTable(int limit, float radius) {
    float[] result = new float[limit];
    float rateOfChange = ((float)System.Math.PI / limit)  * 2;
    float halfRadius = radius / 2;
    for (int index = 0; index < limit; index++) {
      // Entry i is radius·sin(2πi/limit); with limit 360, each step is one degree.
      result[index] = (radius * (float)System.Math.Sin(rateOfChange * index));
    }
    return result;
  }

  public static bool CalculateGravity(float height, float time, out float gravity, out float jumpRate) {
    gravity = 0; jumpRate = 0;
    float delta = 1.0f / (int)ProjectSettings.GetSetting("physics/common/physics_fps");

    // A jump of jumpRate peaks at height after time: 2 * 180 / 0.15^2 = 16000 per second squared.
    gravity = (2 * height) / (time * time);
    // For height 180, √(2·16000·180) gives a launch speed of 2400.
    jumpRate = -(float)System.Math.Sqrt(2 * gravity * height);
    gravity = gravity * delta;

    return true;
  }


  public override void _Ready() {
  }
}
