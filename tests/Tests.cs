/*
 * Tests the game through Game.Build and Game.Step, feeding each frame the same kind of input line
 * that standard input would carry, then reading the player, sprite, box and platform. Every test
 * builds its own Game, with the player starting on the floor at y 0. Run repeats one line for many
 * frames, and Move measures a single frame. Since each step lasts 1/60 s, multiplying a Move
 * result by 60 gives a speed per second.
 */
using Godot;
using System;
using Xunit;

// One class, so that no two tests share the stand-in's static Input at once.
public class Tests {
  // Runs count frames of one input line; returns the sprite's frame after each.
  static string Run(Game game, string line, int count) {
    var frames = "";
    // Each frame appends one digit, so "112" means the sprite showed frames 1, 1 and then 2.
    for (int i = 0; i < count; i++) { game.Step(line); frames += game.sprite.Frame; }
    return frames;
  }

  // Runs one frame; returns how far the player moved in it.
  static Vector2 Move(Game game, string line) {
    var start = game.player.Position;
    game.Step(line);
    return new Vector2(game.player.Position.x - start.x, game.player.Position.y - start.y);
  }

  // A player carried by the platform stands where the platform was one tick before.
  static bool OnPlatform(Game game) => Math.Abs(game.player.Position.y - game.platform.Position.y) < 1.1f;

  [Fact]
  public void SinTableIsOneCycleOfTheRadius() {
    var table = Tread.GetSinTable(360, 60);
    Assert.Equal(0, table[0]);
    Assert.Equal(60, table[90], 3);
    Assert.Equal(-60, table[270], 3);
  }

  [Fact]
  public void GravityAndJumpSpeedComeFromHeightAndTime() {
    Assert.True(Tread.CalculateGravity(180, 0.15f, out float gravity, out float jumpRate));
    Assert.Equal(266.667, gravity, 3);
    Assert.Equal(-2400, jumpRate, 1);
  }

  [Fact]
  public void RunSpeedsUpFacesTheWayAndSlowsDown() {
    var game = Game.Build();
    Run(game, "ui_right", 4);
    // After four frames of running, the fifth frame's distance times 60 gives 100 units per
    // second.
    Assert.Equal(100, Move(game, "ui_right").x * 60, 1);
    Run(game, "ui_right", 6);
    Assert.Equal(250, Move(game, "ui_right").x * 60, 1);
    Assert.True(game.sprite.FlipH);
    Assert.Equal(18, game.box.Position.x);
    Run(game, "ui_left", 1);
    Assert.False(game.sprite.FlipH);
    Assert.Equal(-18, game.box.Position.x);
    Run(game, "", 1);
    Assert.Equal(215, Move(game, "").x * 60, 1);
    Run(game, "", 21);
    Assert.Equal(0, Move(game, "").x);
  }

  [Fact]
  public void StickSetsTheSpeedAtOncePastTheDeadzoneOnly() {
    var game = Game.Build();
    Run(game, "0.3", 1);
    Assert.Equal(0, Move(game, "-0.8").x);
    Assert.Equal(-200, Move(game, "-0.8").x * 60, 1);
  }

  [Fact]
  public void JumpsTwiceMoreInTheAirAndAgainOnceLanded() {
    var game = Game.Build();
    Tread.CalculateGravity(180, 0.15f, out float gravity, out float jumpRate);
    // With the calculated values, rise is (-2400 + 266.667) / 60, about -35.56 units in the frame
    // after a jump.
    float rise = (jumpRate + gravity) / 60;
    foreach (var jump in new[] { "ui_select", "ui_accept", "ui_select" }) {
      Run(game, jump, 1);
      Assert.Equal(rise, Move(game, "").y, 2);
    }
    Run(game, "ui_accept", 1);
    // A fourth jump while still in the air no longer gives a full rise.
    Assert.NotEqual(rise, Move(game, "").y, 2);
    Run(game, "", 200);
    Assert.Equal(0, game.player.Position.y);
    Run(game, "ui_accept", 1);
    Assert.Equal(rise, Move(game, "").y, 2);
  }

  [Fact]
  public void FlipFallsUpToThePlatformAndBackDown() {
    var game = Game.Build();
    Run(game, "ui_up", 1);
    Assert.True(game.sprite.FlipV);
    Run(game, "", 150);
    Assert.True(OnPlatform(game));
    Run(game, "ui_cancel", 1);
    Assert.False(game.sprite.FlipV);
    Run(game, "", 100);
    Assert.Equal(0, game.player.Position.y);
  }

  [Fact]
  public void FallSpeedsUpToTerminalVelocityAndLandsOnThePlatform() {
    var game = Game.Build();
    // Starting at -3000 leaves enough height to reach top speed before landing: 266.667 / 60 is
    // about 4.44 in the first frame and 8.89 in the second, up to 30 per frame.
    game.player.Position = new Vector2(0, -3000);
    Assert.Equal(4.44, Move(game, "").y, 2);
    Assert.Equal(8.89, Move(game, "").y, 2);
    Run(game, "", 10);
    Assert.Equal(30, Move(game, "").y, 2);
    Run(game, "", 100);
    Assert.True(OnPlatform(game));
  }

  [Fact]
  public void WalkAnimationStepsWhileMovingAndShowsFrameOneStill() {
    var game = Game.Build();
    Assert.Equal("1", Run(game, "", 1));
    Assert.Equal("112223330001", Run(game, "ui_right", 12));
    Assert.Equal("11112", Run(game, "0.5", 5));
    Assert.Equal("22222222222111111111", Run(game, "", 20));
  }

  [Fact]
  public void PlatformBobsThroughItsTableAndCarriesThePlayer() {
    var game = Game.Build();
    game.player.Position = new Vector2(0, -500);
    Run(game, "", 90);
    // Ninety frames is a quarter of the 360-entry table, putting the platform at -400 + 60; after
    // 270 frames it is at -400 - 60.
    Assert.Equal(-340, game.platform.Position.y, 2);
    Assert.True(OnPlatform(game));
    Run(game, "", 180);
    Assert.Equal(-460, game.platform.Position.y, 2);
    Assert.True(OnPlatform(game));
    Run(game, "", 90);
    Assert.Equal(-400, game.platform.Position.y);
  }
}
