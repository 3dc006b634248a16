/*
 * Moves the player down a stair of blocks: each jump goes one unit down and one unit across per
 * row of its size, along whichever of two horizontal axes the last touch selected. A private
 * Status picks what Update does, and a PlayerJumpAction holds the jump curve. Landing on a Block
 * ends the jump. It then either tells GameController the first step is done or applies that
 * block's effect, and afterwards reports the new row. Falling and game over are detected by how
 * far the player has dropped below the planned landing point.
 */
using UnityEngine;
using System;
using Belravio;

namespace GakeNeko{
  public class Player : MonoBehaviour {

    // 次に進む方向
    bool isNextDirRight = true;


    // 自身の前の方向
    public Vector3 frontDir {
      get;
      private set;
    }

    // 右　(0f, 0f, 1f)
    // 左　(1, 0f, 0f)


    private static readonly Vector3 RightDir = new Vector3(0f, 0f, 1f);
    /// <summary>
    /// Right moves along world +Z and left along +X; UpdateRotation turns the model to 0 or 90
    /// degrees to match.
    /// </summary>
    private static readonly Vector3 LeftDir = new Vector3(1f, 0f, 0f);

    public float defaultPlayerJumpSpeed = GameConstants.DefaultJumpSpeed;

    private static readonly Vector3 HomePosition = new Vector3(0f, 3.5f, -1f);
    private static readonly Vector3 StartPosition = new Vector3(0f, 0.5f, 0f);
    private static readonly Vector3 HomeRotation = new Vector3(0f, 45f, 0f);
    private static readonly Vector3 StartRotation = Vector3.zero;

    /// <summary>
    /// Drops are measured as jumpEnd.y minus position.y: more than 0.5 below the landing point
    /// starts Falling, and more than 5 ends the run.
    /// </summary>
    private const float FallingDistance = 0.5f;
    private const float GameOverDistance = 5f;
    private const float DeadDistance = 20f;

    public SpeedEffect speedUpEffect;
    public SpeedEffect speedDownEffect;

    PlayerJumpAction jumpAction;

    // 現在登った（降りた）行数
    public int currentRow {
      get;
      private set;
    }

    Animator animator;

    // 待機アニメーション名
    readonly string[] WaitAnimationTriggerNames = {
      "DanceLeft",
      "DanceRight",
      "Sleep",
      "Stretch",
    };

    /// <summary>
    /// Starts as Home by default, and Start then calls OnHome anyway.
    /// </summary>
    Status status;

    public GameController gameController;
    public GameInputController inputController;

    /// <summary>
    /// Makes the bell's game-over path run once per run; OnHome and OnReady clear it.
    /// </summary>
    bool isHitBell;

    void Start () {

      frontDir = Vector3.zero;
      animator = gameObject.GetComponent<Animator>();

      // jumpAction is created here before OnHome, which resets it.
      jumpAction = new PlayerJumpAction();
      jumpAction.Setup();

      speedUpEffect.Stop();
      speedDownEffect.Stop();

      OnHome();
    }

    float time = 0;

    void Update () {

      // GameOver has no case, so Update does nothing until OnHome or OnReady changes the status.
      switch (status) {
        
        case Status.Home:
          UpdateHome();
          break;

        case Status.Ready:
          UpdateRotation();
          break;

        case Status.Playing:
          UpdatePlaying();
          // The rotation is rebuilt every frame from frontDir, which only changes when a jump
          // starts, so a Turn shows on the next jump.
          UpdateRotation();
          break;

        case Status.Falling:
          UpdateFalling();
          break;

        case Status.Goal:
          break;
      }
    }

    void OnCollisionEnter(Collision collision) {

      Log.D("collision enter");

      // A landing counts only while a jump is active; any other contact goes to the Bell check.
      if (jumpAction.isJump && collision.collider.gameObject.CompareTag("Block")) {

        // End snaps the position to jumpEnd and restores the pre-jump speed before a block effect
        // can change it.
        jumpAction.End(transform);
  
        switch (status) {
        
          case Status.Home:
            SetFirstStepAnimation(false);
            gameController.OnReady();
            break;

          case Status.Ready:
            // 着地した
            break;

          case Status.Playing:
            // The block under the player acts on it through its own BaseBlock.ApplyBlockEffect.
            ApplyBlockEffect(collision.collider);
            break;

          case Status.Falling:
            break;

          case Status.Goal:
            break;
        }

        // If the status became Goal during ApplyBlockEffect, blocks and progress are not updated
        // for this landing.
        if (status != Status.Goal) {
          gameController.OnEndJump(currentRow);
        }

        inputController.UpdatePlayerSpeedInputField();
      }

      else if(collision.gameObject.tag == "Bell"){
        HitBell();
      }
    }

    // ベル破壊
    void HitBell(){
      if(!isHitBell){
        // Shrinks the capsule and lays it flat before hiding the object, then schedules OnGameOver
        // one second later and shakes the camera.
        CapsuleCollider col = this.gameObject.GetComponent<CapsuleCollider> ();
        col.transform.position = new Vector3 (0f, 0f, 0f);
        col.radius = 0.1f;
        col.height = 0.75f;
        col.transform.rotation = Quaternion.AngleAxis (90f,new Vector3 (1f, 0f, 0f));
        isHitBell = true;
        this.gameObject.SetActive(false);
        Invoke("OnGameOver", 1f);

        gameController.ShakeCamera();
      }
      else{
        // A repeat bell hit only hides the player again.
        this.gameObject.SetActive(false);
      }
    }

    public void OnHome() {

      status = Status.Home;

      // 今いる行数
      currentRow = 0;
      isHitBell = false;

      time = 0f;

      gameObject.SetActive(true);

      speedUpEffect.Stop();
      speedDownEffect.Stop();

      ResetRigidbody();
      ResetCollider();

      // Position, rotation, jump points and animations are all reset, so a run left mid-jump
      // starts again from the home pose.
      transform.position = HomePosition;

      TurnRight();
      UpdateFrontDirection();

      // Reset uses defaultPlayerJumpSpeed, so a speed edited in the input field applies from here.
      jumpAction.Reset(transform, defaultPlayerJumpSpeed);

      ResetAnimation();

      transform.rotation = Quaternion.Euler(HomeRotation);

      inputController.UpdatePlayerSpeedInputField();
    }

    public void OnReady() {

      status = Status.Ready;

      currentRow = 0;
      isHitBell = false;

      gameObject.SetActive(true);

      // The start position matches where FirstStep lands.
      transform.position = StartPosition;

      TurnRight();
      UpdateFrontDirection();

      jumpAction.Reset(transform, defaultPlayerJumpSpeed);

      ResetAnimation();

      inputController.UpdatePlayerSpeedInputField();
    }

    public void OnPlay() {

      status = Status.Playing;

      // Play begins with an immediate one-row jump.
      Jump(1);
    }

    public void OnGoal() {

      status = Status.Goal;

      SetJumpAnimation(false);

      transform.rotation = Quaternion.Euler(HomeRotation);
      SetGoalAnimation();

      gameController.OnGameComplete();
      gameController.StopCameraMovement(true);
    }

    void OnGameOver() {
      
      Log.D("on game over");

      status = Status.GameOver;

      gameController.OnGameOver();
    }

    public void OnTrapped() {

      status = Status.Falling;

      SetJumpAnimation(false);

      gameController.StopCameraMovement(false);
    }

    public void ForceStopCamera() {

      gameController.StopCameraMovement(true);
    }

    void OnFall() {

      status = Status.Falling;

      SetFallAnimation();

      gameController.StopCameraMovement(false);

      SoundManager.Instance.PlayFallSE();
    }

    void OnDead() {

      Rigidbody rigidbody = gameObject.GetComponent<Rigidbody>();
      rigidbody.isKinematic = true;
    }

    public void Jump(int size) {

      // frontDir picks up the latest Turn only here, so a turn made mid-air applies to the next
      // jump.
      UpdateFrontDirection();

      jumpAction.Jump(frontDir, size, transform);
      SetJumpAnimation(true);
      // currentRow counts rows jumped, e.g. jumps of 1 and then 3 leave it at 4.
      currentRow += size;
    }

    public void SetSpeedFaster() {

      jumpAction.SetSpeedFaster();
    }

    public void SetSpeedSlowly() {

      jumpAction.SetSpeedSlowly();
    }

    public void Turn() {

      isNextDirRight = !isNextDirRight;

      SoundManager.Instance.PlaySE(SoundManager.Instance.turnSE);
    }

    public void TurnRight() {

      isNextDirRight = true;
    }

    public void FirstStep() {

      // jumpを使うダメ

      jumpAction.FirstStep(transform);
      SetFirstStepAnimation(true);

      transform.rotation = Quaternion.Euler(StartRotation);
    }


    public Vector3 GetJumpEndPosition() {
      return jumpAction.jumpEnd;
    }

    public float GetJumpSpeed() {
      return jumpAction.originalJumpSpeed;
    }

    public void ShowFasterEffect() {
      speedUpEffect.Show();
      speedDownEffect.Stop();
    }

    public void ShowSlowlyEffect() {
      speedDownEffect.Show();
      speedUpEffect.Stop();
    }

    public void ApplyMaterial(int characterType) {

      // Finds the direct child named mesh, whose materials CharacterManager sets for the chosen
      // character type.
      var go = transform.FindChild("mesh").gameObject;
      CharacterManager.Instance.ApplyMaterial(characterType, go);
    }


    private void ResetRigidbody() {

      Rigidbody rigidbody = GetComponent<Rigidbody>();

      // 座標情報
      rigidbody.position = HomePosition;
      // The Rigidbody pose and velocity are reset along with the transform, so no speed from a
      // fall carries into the home screen.
      rigidbody.rotation = Quaternion.Euler(HomeRotation);

      // 速度情報
      rigidbody.velocity = Vector3.zero;
    }

    private void ResetCollider() {

      CapsuleCollider collider = GetComponent<CapsuleCollider>();
      collider.height = 1.0f;
      collider.radius = 0.125f;

      // Moving collider.transform moves this object itself; OnHome sets the home position right
      // after.
      collider.transform.position = new Vector3(0.0f, 0.5f, 0.0f);
    }

    private void UpdateHome() {

      time += Time.deltaTime;

      // After 10 seconds on the home screen a random idle trigger fires and the timer restarts;
      // OnHome also zeroes it.
      if (time > WaitAnimationTime) {

        // 待ち時間アニメーション
        int index = UnityEngine.Random.Range(0, WaitAnimationTriggerNames.Length);
        animator.SetTrigger(WaitAnimationTriggerNames[index]);

        time = 0f;
      }

      jumpAction.Update(transform);
    }

    private void UpdatePlaying() {

      jumpAction.Update(transform);

      if (IsPlayerFalling()) {
        OnFall();
      }
    }

    private void UpdateFalling() {

      if (IsPlayerGameOver()) {
        OnGameOver();
      }
    }

    private void ApplyBlockEffect(Collider collider) {

      var baseBlock = (BaseBlock)collider.gameObject.GetComponent("BaseBlock");

      if (null != baseBlock) {
        baseBlock.ApplyBlockEffect(this);
      }
    }

    private bool IsPlayerFalling() {
      
      // dy is how far the player is below the planned landing point, e.g. a landing y of 0.5 and a
      // position y of -0.1 give 0.6, which is over FallingDistance, so OnFall runs.
      float dy = (GetJumpEndPosition() - transform.position).y;
      return dy > FallingDistance;
    }

    private bool IsPlayerGameOver() {

      // Uses the same measure with a 5-unit threshold, checked only while Falling.
      float dy = (GetJumpEndPosition() - transform.position).y;
      return dy > GameOverDistance;
    }

    private bool IsPlayerDead() {

      float dy = (GetJumpEndPosition() - transform.position).y;
      return dy > DeadDistance;
    }

    private void UpdateFrontDirection() {
      // isNextDirRight is copied to frontDir only when a jump starts or on a reset.
      frontDir = isNextDirRight ? RightDir : LeftDir;
    }

    private void UpdateRotation() {

      float rotateDegree

        = Vector3.Dot(Player.RightDir, frontDir) < 1 ? 90.0f : 0.0f;

      transform.rotation = Quaternion.Euler(new Vector3(0, rotateDegree, 0));
    }

    private void ResetAnimation() {

      // animator is null until Start runs, so a reset before then skips the animation part.
      if (animator != null) {

        SetJumpAnimation(false);

        // Clears any idle trigger still pending so it doesn't fire after the reset.
        foreach (var name in WaitAnimationTriggerNames) {
          animator.ResetTrigger(name);
        }

        animator.SetTrigger("Reset");
      }
    }

    private void SetJumpAnimation(bool enable) {
      animator.SetBool("IsJumping", enable);
    }

    private void SetFallAnimation() {

      animator.SetTrigger("TriggerFall");
    }

    private void SetGoalAnimation() {
      animator.SetTrigger("TriggerGoal");
    }

    private void SetFirstStepAnimation(bool enable) {

      animator.SetBool("IsFirstTimeJumping", enable);
    }

    /// <summary>
    /// Seconds of idling on the home screen between random wait animations.
    /// </summary>
    const float WaitAnimationTime = 10.0f;

    /// <summary>
    /// Supplies the multi-line debug text shown by GameParameterLogger.
    /// </summary>
    public override string ToString() {

      return

        "Position:" + transform.position.ToString() + "\n" +
        "NextDir:" + (isNextDirRight ? "Right" : "Left") + "\n" +
        "MoveDir:" + frontDir.ToString() + "\n" +
        "JumpSpeed:" + jumpAction.jumpSpeed + "\n" +
        "JumpStartPosition:" + jumpAction.jumpStart.ToString() + "\n" +
        "JumpMidPosition:" + jumpAction.jumpMid.ToString() + "\n" +
        "JumpEndPosition:" + jumpAction.jumpEnd.ToString() + "\n";
    }

    /// <summary>
    /// GameOver is entered from UpdateFalling or a bell hit, and it leaves Update idle until OnHome
    /// or OnReady.
    /// </summary>
    private enum Status {

      Home,
      Ready,
      Playing,
      Falling,
      Goal,
      GameOver,
    }
  }
}
