/*
 * Runs the level loop by tilting the stage around the ball instead of moving the ball. RotateStage
 * adds input to the tilt total mTotal, clamped to ±45 degrees per axis, and rotates the stage by
 * the amount actually added. FixedUpdate runs the player's state machine. Move checks the ground
 * with a throttled raycast. Fall counts time off the stage until death. Sleep unwinds the tilt
 * before a scripted launch. Fly moves the player along a ballistic arc while the next step is
 * placed at the landing point. Tilting stays locked until 0.4 s after each start.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class GameManager : SceneSingleton<GameManager> {
	public PlayerCtrl player;
	public PlayerTrail trail;
	public CameraFollow cam;
	public Transform stage;
	/// <summary>
	/// Demo stages index their levels list by curLevel; other stages expose the active level
	/// directly.
	/// </summary>
	public Transform curLevel {
		get {
			if (mStage.isDemo) {
				return mStage.levels [mStage.curLevel].transform;
			} else {
				return mStage.currentLevel.transform;
			}
		}
	}
	public bool isSpecial{
		get{
			return mStage.isSpecial;
		}
	}
	public int curStep{
		get{
			return mStage.curStep;
		}
	}
	public int curLevelID{
		get{
			return mStage.curLevelID;
		}
	}

	private UIManager mUI;
	private PrefsManager mPrefs;
	private AudioManager mAudio;
	private Stage mStage;
	/// <summary>
	/// Per-axis limit, in degrees, for the accumulated tilt.
	/// </summary>
	private float mMaxAngle = 45f;
	/// <summary>
	/// Seconds over which both kinds of revert unwind the whole tilt.
	/// </summary>
	private float mRevertTime = 0.1f;
	private float mRevertPastTime;
	//is falling
	private float mFallPastTime;
	private bool mIsRevert;
	//null stage check
	private float mFloatTime;
	private RaycastHit mHit;

	/// <summary>
	/// Accumulated tilt: x is applied about the negative stage forward axis and y about world
	/// right, as Rotate builds its axis.
	/// </summary>
	private Vector2 mTotal = Vector2.zero;
	private Vector2 mTemp = Vector2.zero;

	private bool mIsHided;
	private bool mCanShowAD;
	
	private float mDelay = 0.5f;
	private float mStartTime;

	//fly
	private readonly Vector3 FLY_DIR =new Vector3(28,25,0);
	/// <summary>
	/// Euler degrees added in world space on every physics step while flying, which spins the
	/// player.
	/// </summary>
	private readonly Vector3 ROTATE_DIR =new Vector3(-2,0,-2);
	/// <summary>
	/// With FLY_DIR's y of 25, the arc comes back to launch height after 2*25/50 = 1 s and has
	/// moved 28 units along x. Fly uses these as mTotalTime and mOffset.
	/// </summary>
	private readonly float GRAVITY = 50f;
	private Vector3 mStartFlyPos = Vector3.zero;
	private Vector3 mOffset = Vector3.zero;
	/// <summary>
	/// IsOnStage caches its raycast result and mHit for 0.1 s.
	/// </summary>
	private float mLastJudgeTime;
	private bool mLastJudge;
	private float mTotalTime;
	private float mFlyTime;

	private float mL;
	private float mD;

	private bool mIsForceRevert;
	private float mForceRevertPastTime;

	private bool mIsRestart;

	private bool mIsFlip;

	private GameObject mEffectAward;

	private float mLastADTime;
	private bool mIsADEnabled;

	private int mStopCount;

	private bool mIsStop;
	private string mTempName;
	private string mTempAudio;
	private string mCurAudioRollFruit  = "fruit_roll";
	private string mCurAudioRoll;

	/// <summary>
	/// Starts locked, so input does nothing until Unlock runs.
	/// </summary>
	private bool mIsLocked = true;

	protected override void InitOnAwake(){
		Phone.Init ();
		Data.Init ();
	}

	/// <summary>
	/// Order matters: the managers and Stage must be fetched before ChangeCharacter and InitLevel
	/// use them. The player is then lifted 5 units and kept asleep until GameStart wakes it.
	/// </summary>
	void Start(){
		mUI = SceneSingleton<UIManager>.Instance;
		mPrefs = SceneSingleton<PrefsManager>.Instance;
		mAudio = GlobalSingleton<AudioManager>.Instance;

		mStage = stage.GetComponent<Stage> ();

		InitAD ();

		ChangeCharacter (mPrefs.fruit);
		
		mStage.InitLevels ();
		InitLevel ();

		player.transform.MoveY (5);
		player.rigidbody.Sleep ();

		mStartTime = Time.time;
	}

	void Update(){
		// Runs once, 0.5 s after Start, and schedules GameStart 0.1 s later.
		if (!mIsHided && Time.time - mStartTime > mDelay) {
			mIsHided = true;
			mUI.TryShowUIUnlock ();
			Invoke("GameStart",0.1f);
		}
	}

	void GameStart(){
		Platform.HideFakeLoading ();
		GlobalSingleton<AudioManager>.Instance.PlayMusic (0.65f);
		player.rigidbody.WakeUp ();
		UnlockPlayer ();
		trail.Move ();
	}

	public void ShowAD(){
	}

	public void ShowVideoAD(){
	}

	void FixedUpdate () {
		switch (player.state) {
		case PlayerState.Move:
			if (IsOnStage ()) {
				if (mIsRevert) {
					// Unwinds the tilt at mTotal/mRevertTime per second. The final partial step
					// uses only the remaining time, so exactly mTotal is undone. Example: 0.1 s
					// with 0.02 s steps gives five slices of mTotal/5.
					if (mRevertPastTime > Time.fixedDeltaTime) {
						Rotate (-mTotal / mRevertTime * Time.fixedDeltaTime);
						mRevertPastTime -= Time.fixedDeltaTime;
					} else {
						Rotate (-mTotal / mRevertTime * mRevertPastTime);
						mRevertPastTime = 0;
						mIsRevert = false;
						mTotal = Vector3.zero;
					}
				}
				mFloatTime = 0;
				// 25 is a squared speed, so the camera is kicked once the speed passes 5.
				if (!mIsLocked && player.speed.sqrMagnitude > 25) {
					ActiveCam ();
				}
				UpdateAudio ();
			} else {
				// The raycast must miss for more than 0.2 s before the player counts as falling,
				// so short bounces stay in Move.
				mFloatTime += Time.fixedDeltaTime;
				if (mFloatTime > 0.2f) {
					player.state = PlayerState.Fall;
					trail.Move ();
					// The fall timer starts from the time already spent floating.
					mFallPastTime = mFloatTime;
				}
				StopAudioRoll ();
			}
			break;
		case PlayerState.Fall:
			if (IsOnStage ()) {
				ToStateMove();
			} else {
				mFallPastTime += Time.fixedDeltaTime;
				// Death comes after 0.6 s off the stage in total, including the 0.2 s grace
				// period.
				if (mFallPastTime > 0.6f) {
					player.Sleep ();
					trail.Stop ();
					MsgCenter.SendMsg ("PlayerDead");
					// Analytics use the saved level plus one, and saved levels from 101 up log no
					// level-fail event.
					if (mPrefs.currentLevel <50){
						Flurry.LogEvent ("Level", "level_fail_1", (mPrefs.currentLevel + 1));
					}
					else if (mPrefs.currentLevel <101){
						Flurry.LogEvent ("Level", "level_fail_2", (mPrefs.currentLevel + 1));
					}
					if (curLevelID <= 100){
						Flurry.LogEvent("Part", "lose_a", curLevelID);
					}
					else if (curLevelID <= 200){
						Flurry.LogEvent("Part", "lose_b", curLevelID);
					}
					else {
						Flurry.LogEvent("Part", "lose_c", curLevelID);
					}
					AddStopCount ();
					mUI.Lose ();
				}
				break;
			}
			break;
		case PlayerState.Fly:
			mFlyTime += Time.fixedDeltaTime;
			// The position comes from the closed-form formula start + v*t - ½*g*t² * up,
			// recomputed from mFlyTime rather than integrated step by step.
			player.transform
				.SetPos (mStartFlyPos + (FLY_DIR + 0.5f * GRAVITY * Vector3.down * mFlyTime) * mFlyTime)
				.Rotate (ROTATE_DIR, Space.World);
			break;
		case PlayerState.Sleep:
			// Unwinds like the Move revert. When it finishes, the player is briefly parented to
			// the stage so it moves with the stage as the stage snaps to zero rotation. The player
			// then rises 3.9 units over 0.4 s, PlayInterval fires, and Fly runs 0.43 s later.
			if (mIsForceRevert) {
				if (mForceRevertPastTime > Time.fixedDeltaTime) {
					Rotate (-mTotal / mRevertTime * Time.fixedDeltaTime);
					mForceRevertPastTime -= Time.fixedDeltaTime;
				} else {
					Rotate (-mTotal / mRevertTime * mForceRevertPastTime);
					player.transform.parent = stage;
					stage.SetEulerAngles (Vector3.zero);
					player.transform.parent = null;
					mForceRevertPastTime = 0;
					mIsForceRevert = false;
					mTotal = Vector3.zero;
					player.transform.DOMoveY (player.transform.position.y + 3.9f, 0.4f).OnComplete (() => {
						MsgCenter.SendMsg("PlayInterval");
						Invoke("Fly",0.43f);
					});
				}
			}
			break;
		}
	}

	bool IsOnStage(){
		// Casts at most once every 0.1 s, along the stage's down axis, up to 8 units, against
		// layer 9 only. Between casts the cached result and mHit are reused.
		if (Time.time - mLastJudgeTime > 0.1f) {
			mLastJudgeTime = Time.time;
			mLastJudge = Physics.Raycast (player.transform.position, -stage.up, out mHit, 8, 1 << 9);
		}
		return mLastJudge;
	}

	void Fly () {
		// Only a sleeping player can launch, so a late Invoke has no effect in any other state.
		if (player.state == PlayerState.Sleep) {
			StopAudioRoll ();
			player.state = PlayerState.Fly;
			mStartFlyPos = player.transform.position;
			trail.Move ();
			mFlyTime = 0;
			// Flight lasts 1 s, and mOffset is the 28 units covered along x in that time.
			// LoadNextStep places the next step at the landing point, and StartNextStep runs on
			// landing.
			mTotalTime = 2 * FLY_DIR.y / GRAVITY;
			mOffset = FLY_DIR.x * mTotalTime * Vector3.right;
			LoadNextStep ();
			Invoke ("StartNextStep", mTotalTime);
		}
	}

	/// <summary>
	/// Rotates the stage about the ball by |delta| degrees around an axis built from delta's unit
	/// components. A zero delta returns early, which avoids dividing by zero.
	/// </summary>
	void Rotate (Vector2 delta) {
		mL = delta.magnitude;
		if (mL == 0) {
			return;
		}
		mD = 1 / mL;
		stage.RotateAround (player.transform.position,
		                    -stage.forward * delta.x * mD + Vector3.right * delta.y * mD, mL);
	}

	public void RotateStage(Vector2 delta) {
		if (mIsLocked) {
			return;
		}
		// Flipped levels mirror horizontal input, except on special stages.
		if (mIsFlip && !mStage.isSpecial) {
			delta.x = -delta.x;
		}
		if (player.state == PlayerState.Move) {
			if (IsOnStage ()) {
				player.WakeUp ();
				// Only the part of delta that survives clamping is applied. Example: mTotal.x of
				// 40 plus delta 10 clamps to 45, so the stage turns by 5.
				mTemp = mTotal;
				mTotal += delta;
				mTotal.x = DataExtension.Clamp (mTotal.x, -mMaxAngle, mMaxAngle);
				mTotal.y = DataExtension.Clamp (mTotal.y, -mMaxAngle, mMaxAngle);
				mTemp = mTotal - mTemp;
				Rotate (mTemp);
			}
			ActiveCam ();
		}
	}

	public void ActiveCam(){
		if(cam.Move ()) {
			// ShrinkBtns runs only when cam.Move returns true.
			mUI.uiMain.ShrinkBtns();
		}
	}

	public void RevertStage(){
		// Ignored outside Move. FixedUpdate carries the revert out over mRevertTime.
		if (player.state == PlayerState.Move) {
			mIsRevert = true;
			mRevertPastTime = mRevertTime;
		}
	}

	/// <summary>
	/// Unlike RevertStage, this does not check the state. FixedUpdate acts on it only while the
	/// player sleeps, where it leads into the launch.
	/// </summary>
	public void ForceRevertStage(){
		mIsForceRevert = true;
		mForceRevertPastTime = mRevertTime;
	}

	public void InitLevel() {
		// Level sets of type 1 flip the view, except on demo or special stages. The camera is
		// flipped only when the flip state changes.
		bool isFlip = mPrefs.curLevelSet.type == 1;
		if (mStage.isDemo || mStage.isSpecial) {
			isFlip = false;
		}
		if(mIsFlip != isFlip) {
			cam.Flip(isFlip);
		}
		mIsFlip = isFlip;
		cam.transform.SetPos(mStage.GetCamPos());
		cam.Stop ();
		InitStep ();
		MsgCenter.SendMsg ("RefreshLevel");
		if (mPrefs.currentLevel <50){
			Flurry.LogEvent ("Level", "level_start_1", (mPrefs.currentLevel + 1));
			Flurry.LogOnceEvent ("Level", "level_firstPlay_1", (mPrefs.currentLevel + 1));
		}
		else if (mPrefs.currentLevel <101){
			Flurry.LogEvent ("Level", "level_start_2", (mPrefs.currentLevel + 1));
			Flurry.LogOnceEvent ("Level", "level_firstPlay_2", (mPrefs.currentLevel + 1));
		}
	}

	/// <summary>
	/// Returns the player to Move, resets the stage transform, puts the player at the step start
	/// and clears the tilt, including any pending revert.
	/// </summary>
	void InitStep() {
		ToStateMove ();
		stage.ResetPos ().ResetEulerAngles ();
		player.ResetPos (mStage.GetStartPos ());
		mTotal = Vector2.zero;
		mIsRevert = false;
		if (curLevelID <= 100){
			Flurry.LogEvent("Part", "start_a", curLevelID);
		}
		else if (curLevelID <= 200){
			Flurry.LogEvent("Part", "start_b", curLevelID);
		}
		else {
			Flurry.LogEvent("Part", "start_c", curLevelID);
		}
	}

	public void TryShowTrapHint(){
		if (mIsRestart) {
			mUI.uiMain.ShowTrapHint();
		}
	}
	
	/// <summary>
	/// Rebuilds the whole level. Setting mIsRestart lets TryShowTrapHint show its hint afterwards.
	/// </summary>
	public void RestartLevel() {
		mStage.RestartLevel ();
		InitLevel ();
		mUI.uiMain.ResetBtns ();
		LevelStart ();
		MsgCenter.SendMsg ("RestartLevel");
		mIsRestart = true;
	}

	/// <summary>
	/// Restarts only the current step. It still sends RestartLevel, so every listener resets.
	/// </summary>
	public void RestartStep()
	{
		InitStep ();
		cam.ResetPos ();
		MsgCenter.SendMsg ("RestartLevel");
		mIsRestart = true;
		mStage.JudgeHint();
	}

	public void NextLevel() {
		mStage.NextLevel ();
		player.NextLevel ();
		InitLevel ();
		mUI.uiMain.ResetBtns ();
		LevelStart ();
		GC.Collect ();
		mIsRestart = false;
	}

	public void AddStopCount(){
		mStopCount++;
		// Ads become eligible when enabled and either 30 s have passed since mLastADTime or this
		// is the third stop or later. Even then, rateShowed decides.
		if (mIsADEnabled && (Time.time - mLastADTime > 30 || mStopCount > 2)) {
			mCanShowAD = mPrefs.rateShowed;
		} else {
			mCanShowAD = false;
		}
	}

	public void UpdateADState() {
		mIsADEnabled = mPrefs.rateShowed;
	}

	void LoadNextStep() {
		mStage.LoadNextStep ();
		// Shifts the stage so the next step's start lands at the launch position plus mOffset,
		// which is where the arc ends.
		stage.position += mStartFlyPos + mOffset - mStage.GetStartPos ();
	}

	void StartNextStep() {
		ToStateMove ();
		mStage.StartNextStep ();
		player.SetPos (mStage.GetStartPos ());
		mTotal = Vector2.zero;
		mIsRevert = false;
		// Only ResetEnemy listeners reset here, so traps keep their state between steps.
		MsgCenter.SendMsg ("ResetEnemy");
		if (curLevelID <= 100){
			Flurry.LogEvent("Part", "start_a", curLevelID);
		}
		else if (curLevelID <= 200){
			Flurry.LogEvent("Part", "start_b", curLevelID);
		}
		else {
			Flurry.LogEvent("Part", "start_c", curLevelID);
		}
	}

	void ToStateMove() {
		player.state = PlayerState.Move;
		trail.Stop ();
	}

	void InitADs(){
	}

	#region Unity AD callback
	void InitAD () {
	}

	#endregion

	#region characters
	public void ChangeCharacter(int i) {
		// Choosing the character that matches curUnlock marks it unlocked first.
		if (i == SceneSingleton<PrefsManager>.Instance.curUnlock) {
			SceneSingleton<PrefsManager>.Instance.SetUnlock();
		}
		player.ChangeCharacter (i);
		trail.ChangeColor (Data.FruitList [i].trailColor);
		UpdateAudioRoll (i);
	}

	public Transform GetBallLightTrans(){
		return stage.FindChild ("Ball");
	}

	void UpdateAudio(){
		// Uses the cached hit to choose a rolling sound by matching parts of the surface name. The
		// sound is restarted only when the choice changes. Volume grows with speed and reaches
		// full at 20 units per second.
		if (IsOnStage () && mHit.transform != null) {
			mIsStop = false;
			mTempName = mHit.transform.name;
			if (mTempName.Contains("guanDao")){
				mTempAudio = "hit_tube";
			}else if (mTempName.Contains("paoSiBan")){
				mTempAudio = "shredding_plate";
			}else if (mTempName.Contains("canChe")){
				mTempAudio = "dinning_cart";
			}else {
				mTempAudio = mCurAudioRollFruit;
			}
			if (!mTempAudio.Equals(mCurAudioRoll)){
				mAudio.StopSound(mCurAudioRoll);
				mAudio.PlaySound(mTempAudio,true);
				mCurAudioRoll = mTempAudio;
			}
			mAudio.SetSoundVolume(mTempAudio,(player.rigidbody.velocity.magnitude * 0.05f).Clamp01());
		} else {
			StopAudioRoll();
		}
	}

	/// <summary>
	/// Indices not listed keep the previous fruit roll sound.
	/// </summary>
	void UpdateAudioRoll(int i){
		switch(i){
		case 0:
		case 1:
		case 3:
		case 4:
		case 8:
		case 13:
		case 14:
			mCurAudioRollFruit = "fruit_roll";
			break;
		case 2:
		case 5:
		case 9:
		case 10:
		case 11:
		case 12:
			mCurAudioRollFruit = "hard_fruit_roll";
			break;
		case 6:
		case 7:
			mCurAudioRollFruit = "vegetable_roll";
			break;
		}
	}

	/// <summary>
	/// mIsStop stops this from running more than once until UpdateAudio clears it again on the
	/// stage.
	/// </summary>
	public void StopAudioRoll(){
		if (!mIsStop){
			mAudio.StopSound(mCurAudioRoll);
			mCurAudioRoll = null;
			mIsStop = true;
		}
	}

	public void EnableBlur(bool flag) {
		cam.GetComponent<MyBlur>().enabled = flag;
	}
	#endregion

	public void GetReward(Vector3 pos){
		// The reward effect is created once, under the stage, and reused for every later reward.
		if (mEffectAward == null) {
			mEffectAward = NGUITools.AddChild(stage.gameObject,Resources.Load<GameObject>("Game/Effect/effect_daoJu_jiangLiBao"));
		}
		mEffectAward.transform.SetPos (pos).SetParent (stage);
		mEffectAward.particleSystem.Play (true);
		player.DoubleJuice ();
	}

	public void LevelStart(){
		// Lifts the player and relocks tilting until Unlock runs.
		player.transform.MoveY (5);
		mIsLocked = true;
		UnlockPlayer ();
		trail.Move ();
	}

	public void UnlockPlayer(){
		// Tilting stays locked for 0.4 s. Unlock also stops the trail that GameStart or LevelStart
		// started.
		Invoke ("Unlock", 0.4f);
	}

	void Unlock(){
		mIsLocked = false;
		trail.Stop ();
	}
}
