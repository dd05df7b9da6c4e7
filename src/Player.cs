/*
 * Moves a player body from the arrow or accept actions and the first gamepad's left stick, with a
 * double jump and gravity that can be flipped upside down. _Process only updates the shared motion
 * vector, flags and animation frame. _PhysicsProcess applies gravity and moves the body. When
 * gravity is inverted, motion.y is mirrored before and after the move, so the rest of the code can
 * treat positive y as falling.
 */
using Godot;
using System;

public class Player : KinematicBody2D {
  Vector2 motion = new Vector2();
  Sprite sprite = null;
  CollisionShape2D box = null;

  const float terminalVelocity = 1800.0f;
  const float moveRate = 250.0f;
  const float incRate = 25.0f;
  const float moveScale = 250.0f;
  const int JOY_DS_A = 1;
  const int JOY_DS_B = 0;
  const int JOY_DS_X = 3;
  const int JOY_DS_Y = 2;
  const int JOY_ANALOG_0_X = 0;
  const int JOY_ANALOG_0_Y = 1;
  const float JOY_DEADZONE = 0.4f;
  float skip = 2;

  int jumpLevel = 0;
  int up = -1;
  bool yChange = false;
  float gravity = 1200;
  float jumpRate = -500;

  public override void _Ready() {
    sprite = GetNode<Sprite>("Player");
    box = GetNode<CollisionShape2D>("BoundingBox");
    // Replaces the defaults above: gravity becomes a per-step increment and jumpRate a per-second
    // launch speed.
    Tread.CalculateGravity(180.0f, 0.15f,out gravity, out jumpRate);
  }

    private bool StickVal(int pad, int stick, out float val) {
        val = Input.GetJoyAxis(pad, stick);
        // Stick readings within ±0.4 are reported as 0.
        bool res = (val < -JOY_DEADZONE) || (val > JOY_DEADZONE);
        val = res ? val : 0.0f;
        return res;
    }

    private void FlipSprite(bool left = true) {
    if (left) {
      if (sprite.FlipH) {
        sprite.FlipH = false;
        // Moves the bounding box to the side the sprite faces; the FlipH check makes repeated
        // calls with the same direction do nothing.
        box.SetPosition(new Vector2(-18, box.Position.y));
      }
    }
    else {
      if (!sprite.FlipH) {
        sprite.FlipH = true;
        box.SetPosition(new Vector2(18, box.Position.y));
      }
    }
  }

    public override void _Process(float delta) {
        float val;
        bool stickMoved;

        stickMoved = StickVal(0, JOY_ANALOG_0_X, out val);

        bool left = Input.IsActionPressed("ui_left") || (val < -JOY_DEADZONE);
        bool right = Input.IsActionPressed("ui_right") || (val > JOY_DEADZONE);
        bool directionChange = Input.IsActionJustPressed("ui_up") || Input.IsActionJustPressed("ui_cancel");
        bool jump = Input.IsActionJustPressed("ui_select") || Input.IsActionJustPressed("ui_accept");


        if (left) {
            FlipSprite();
            if (!stickMoved) {
                // Keys count as full deflection, so the walk animation below advances at its
                // fastest rate.
                val = -1;
                // Keys add 25 per frame until speed passes 250, taking about 10 frames from rest;
                // stick input sets speed in proportion to its deflection.
                if (motion.x > -moveRate)
                    motion.x -= incRate;
            }
            else
                motion.x = val * moveRate;
        }
        else if (right) {
            FlipSprite(false);
            if (!stickMoved) {
                val = 1;
                if (motion.x < moveRate)
                    motion.x += incRate;
            }
            else
                motion.x = val * moveRate;
        }
        else {
            if (motion.x != 0) {
                // With no input, speed falls by 10 per frame and snaps to 0 once under 10.
                if (Math.Abs(motion.x) < 10)
                    motion.x = 0;
                else
                    motion.x += (motion.x > 0) ? -10 : 10;
            }
        }
        if (directionChange) {
            up *= -1;
            // Reversing motion.y keeps the current speed, now measured along the new gravity
            // direction.
            motion.y *= -1;
            sprite.FlipV = (up == 1);
            yChange = true;
        }
        // jumpLevel allows two jumps and is reset only on landing in _PhysicsProcess.
        if ((jumpLevel < 2) && jump) {
            jumpLevel++;
            motion.y = jumpRate;
            yChange = true;
        }

        if (Math.Abs(motion.x) > 10) {
            // skip counts down by stick deflection: at full deflection it goes 1, 0, -1, so the
            // frame advances every third frame, and at 0.5 every fifth frame.
            if ((skip -= Math.Abs(val)) < 0) {
                if (sprite.Frame < sprite.Hframes - 1) sprite.Frame++;
                else sprite.Frame = 0;
                skip = 2;
            }
        }
        else
            sprite.Frame = 1;
    }


  public override void _PhysicsProcess(float delta) {
        //If falling accelerate downwards to the terminal velocity(max falling speed)
        motion.y += gravity;
    if (motion.y > terminalVelocity)
      motion.y = terminalVelocity;
    // Mirroring here makes the added gravity pull upward when inverted; it is mirrored back after
    // the move.
    if (up == 1)
      motion.y = -motion.y;
    if (yChange) {
      // After a jump or a flip, the body moves by the raw velocity for one step without collision
      // checks.
      Position += motion * delta;
      yChange = false;
    }
    else
      motion = MoveAndSlide(motion, new Vector2(0, up));
    if ((IsOnFloor()) && (jumpLevel > 0))
      jumpLevel = 0;
    if (up == 1)
      motion.y = -motion.y;
  }

}
