/*
 * Bobs the platform up and down around its starting position, advancing one entry per physics step
 * through a 360-entry sine table.
 */
using Godot;
using System;

public class Platform : StaticBody2D {
  public static Random rand = new Random();
  public int index = 0;
  public float[] sinTable;
  public Vector2 pos;

  public override void _Ready() {
    pos = this.Position;
    sinTable = Tread.GetSinTable(360, 60.0f);
  }

  public override void _PhysicsProcess(float delta) {
    if (++index >= sinTable.Length) index = 0;
    SetPosition(new Vector2(pos.x, pos.y + sinTable[index]));
  }
}
