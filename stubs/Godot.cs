// A plain stand-in for the Godot 3 engine's C# API, which can't be had here: only the members this game
// calls, with no rendering.
using System;
using System.Collections.Generic;

namespace Godot {
  public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static Vector2 operator *(Vector2 v, float scale) => new Vector2(v.x * scale, v.y * scale);
    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
  }

  public class Node {
    public string Name;
    internal Node parent;
    internal List<Node> children = new List<Node>();
    public virtual void _Ready() {}
    public virtual void _Process(float delta) {}
    public virtual void _PhysicsProcess(float delta) {}
    public void AddChild(Node child) { child.parent = this; children.Add(child); }
    public T GetNode<T>(string name) where T : Node => (T)children.Find(child => child.Name == name);
  }

  public class Node2D : Node {
    public Vector2 Position { get; set; }
    public void SetPosition(Vector2 position) { Position = position; }
  }

  public class Sprite : Node2D {
    public bool FlipH, FlipV;
    public int Frame, Hframes = 1;
  }

  public class CollisionShape2D : Node2D {}

  // Stands for a level surface along its Position.y, of any width.
  public class StaticBody2D : Node2D {}

  public class KinematicBody2D : Node2D {
    StaticBody2D floor;
    Vector2 rest;

    public bool IsOnFloor() => floor != null;

    public Vector2 MoveAndSlide(Vector2 linearVelocity, Vector2 floorNormal) {
      // A body still where its last move left it on a surface moves with that surface.
      if (floor != null && Position.x == rest.x && Position.y == rest.y)
        Position = new Vector2(Position.x, floor.Position.y);
      var to = Position + linearVelocity * (1.0f / (int)ProjectSettings.GetSetting("physics/common/physics_fps"));
      float from = Position.y;
      floor = null;
      // The nearest surface that the move reaches from its floorNormal side stops it.
      foreach (var surface in parent.children)
        if (surface is StaticBody2D line && (from - line.Position.y) * floorNormal.y >= 0
            && (to.y - line.Position.y) * floorNormal.y <= 0
            && (floor == null || Math.Abs(line.Position.y - from) < Math.Abs(floor.Position.y - from)))
          floor = line;
      if (floor != null) {
        to.y = floor.Position.y;
        linearVelocity.y = 0;
      }
      Position = rest = to;
      return linearVelocity;
    }
  }

  public static class Input {
    static HashSet<string> held = new HashSet<string>(), justPressed = new HashSet<string>();
    static Dictionary<(int, int), float> axes = new Dictionary<(int, int), float>();

    public static bool IsActionPressed(string action) => held.Contains(action);
    public static bool IsActionJustPressed(string action) => justPressed.Contains(action);
    public static float GetJoyAxis(int device, int axis) => axes.GetValueOrDefault((device, axis));
    public static void ActionPress(string action) { if (held.Add(action)) justPressed.Add(action); }
    public static void ActionRelease(string action) { held.Remove(action); }
    // The device's reading of a joypad axis.
    public static void SetJoyAxis(int device, int axis, float value) { axes[(device, axis)] = value; }
    // What was pressed in the frame that ends is no longer just pressed.
    public static void EndFrame() { justPressed.Clear(); }
  }

  public static class ProjectSettings {
    static Dictionary<string, object> settings = new Dictionary<string, object> {
      ["physics/common/physics_fps"] = 60
    };
    public static object GetSetting(string name) => settings[name];
  }
}
