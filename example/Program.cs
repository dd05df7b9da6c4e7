// Does the engine's part: builds the level that its scene would hold, then runs a frame for each line of
// standard input and writes one line of state after it.
using Godot;
using System;

public class Game {
  static string[] actions = { "ui_left", "ui_right", "ui_up", "ui_cancel", "ui_select", "ui_accept" };
  public Player player = new Player();
  public Sprite sprite = new Sprite { Name = "Player", Hframes = 4 };
  public CollisionShape2D box = new CollisionShape2D { Name = "BoundingBox" };
  public Platform platform = new Platform { Position = new Vector2(300, -400) };
  Node[] nodes;
  int frame = 0;

  public static Game Build() {
    var game = new Game();
    var tread = new Tread();
    var floor = new StaticBody2D();
    game.player.AddChild(game.sprite);
    game.player.AddChild(game.box);
    tread.AddChild(game.player);
    tread.AddChild(floor);
    tread.AddChild(game.platform);
    // Children first, the order in which the engine readies them.
    game.nodes = new Node[] { game.sprite, game.box, game.player, floor, game.platform, tread };
    foreach (var node in game.nodes) node._Ready();
    return game;
  }

  // The line holds the actions held in this frame and, optionally, the left stick's x reading.
  public string Step(string line) {
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    foreach (var action in actions)
      if (Array.IndexOf(words, action) >= 0) Input.ActionPress(action);
      else Input.ActionRelease(action);
    float stick = 0;
    foreach (var word in words)
      if (float.TryParse(word, out float reading)) stick = reading;
    Input.SetJoyAxis(0, 0, stick);
    foreach (var node in nodes) node._PhysicsProcess(1 / 60f);
    foreach (var node in nodes) node._Process(1 / 60f);
    Input.EndFrame();
    return $"{++frame} player {player.Position.x:0.##} {player.Position.y:0.##} {sprite.FlipH} {sprite.FlipV} "
      + $"{sprite.Frame} box {box.Position.x} platform {platform.Position.x} {platform.Position.y:0.##}";
  }

  static void Main() {
    var game = Build();
    for (string line; (line = Console.ReadLine()) != null;) Console.WriteLine(game.Step(line));
  }
}
