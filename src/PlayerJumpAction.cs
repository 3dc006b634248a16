/*
 * Moves a transform along a curve from jumpStart through jumpMid to jumpEnd. Update advances a
 * 0-to-1 parameter at jumpSpeed per second until End is called on landing. Jump sets the points
 * for a jump of a given size and slows longer jumps, keeping the earlier speed in
 * originalJumpSpeed so End can restore it. FirstStep sets fixed points for the opening hop.
 */
using UnityEngine;
using Belravio;

namespace GakeNeko{
  public class PlayerJumpAction {

    public bool isJump { get; private set; }

    public Vector3 jumpStart { get; private set; }
    public Vector3 jumpMid { get; private set; }
    public Vector3 jumpEnd { get; private set; }

    public float jumpSpeed { get; private set; }

    // スピードを上げる前のスピード
    // ジャンプしたとき、上書きされてしまう
    public float originalJumpSpeed { get; private set; }

    float jumpTime = 0f;

    public void Setup() {

      isJump = false;
    }

    public void Reset(Transform transform, float defaultSpeed) {
      
      isJump = false;
      jumpTime = 0f;

      jumpStart = transform.position;
      jumpMid = transform.position;
      jumpEnd = transform.position;

      jumpSpeed = defaultSpeed;
    }

    public void Jump(Vector3 frontDir, int size, Transform transform) {

      isJump = true;
      jumpTime = 0f;

      jumpStart = transform.position;
      jumpEnd = GetLandingPosition(frontDir, jumpStart, size);

      jumpMid = GetMiddlePosition(frontDir, jumpStart, size);

      // Saved before the size penalty, so End restores the speed without it.
      originalJumpSpeed = jumpSpeed;

      if (size >= 2){

        // Each row beyond the first slows the jump by 0.5, with a floor of 0.5: a speed of 2 with
        // size 3 gives 2 - 1 = 1.
        jumpSpeed -= (size - 1) * 0.5f;
        jumpSpeed = Mathf.Max(jumpSpeed, 0.5f);
      }
    }

    public void SetSpeedFaster() {

      jumpSpeed += GameConstants.JumpFasterValue;
    }

    public void SetSpeedSlowly() {

      jumpSpeed += GameConstants.JumpSlowlyValue;
      jumpSpeed = Mathf.Max(jumpSpeed, GameConstants.MinJumpSpeed);
  }

    public void FirstStep(Transform transform) {

      isJump = true;
      jumpTime = 0f;

      jumpStart = transform.position;

      jumpEnd = new Vector3(0f, 0.5f, 0f);
      jumpMid = new Vector3(0f, 6.5f, -0.5f);
      jumpSpeed = 1f;
      originalJumpSpeed = jumpSpeed;

      transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));
    }

    public void Update(Transform transform) {

      if (!isJump) {
        return;
      }

      // Once jumpTime reaches 1, the last update has used t = 1 and later calls leave the
      // transform alone until End.
      if (jumpTime < 1.0f) {
        
        // At jumpSpeed 2 a jump takes half a second, and a time scale of 0 stops it.
        jumpTime += jumpSpeed * Time.deltaTime;

        float t = Mathf.Clamp01(jumpTime);

        Vector3 pos
          = BezierCurve.BezierCurveWithVector3(
            t, jumpStart, jumpMid, jumpEnd);

        transform.position = pos;
      }
    }

    public void End(Transform transform) {

      isJump = false;
      jumpTime = 0.0f;
      jumpSpeed = originalJumpSpeed;

      transform.position = jumpEnd;
    }

    private Vector3 GetLandingPosition(
        Vector3 frontDir, Vector3 start, int distance) {

      Vector3 end = start;
        end.x += frontDir.x * distance;
        // Each row is one unit across and one unit down: from (0, 0.5, 0) facing right (+Z), size
        // 2 lands at (0, -1.5, 2).
        end.y -= distance;
        end.z += frontDir.z * distance;

      return end;
    }

    private Vector3 GetMiddlePosition(
        Vector3 frontDir, Vector3 start, int distance) {

      float dif = distance / 2.0f;

      Vector3 mid = start;
        mid.x += frontDir.x * dif;
        // The control point sits halfway across and as many units above the start as the jump
        // drops, e.g. size 2 gives mid (0, 2.5, 1).
        mid.y += distance;
        mid.z += frontDir.z * dif;

      return mid;
    }
  }
}
