/*
 * Drives the player ball. Update charges juice for horizontal distance travelled relative to the
 * stage and periodically persists it through PrefsManager. FixedUpdate detects fast downward
 * landings, paints ink onto the stage with the brush, spawns an impact effect and plays vibration
 * and sound. Trigger zones tagged Interval or End put the body to sleep and snap it onto the
 * zone's vertical axis; an Interval zone then reverts the stage, while an End zone banks the
 * leftover juice and finishes the level. Every shown method that changes capacity keeps
 * mRemainJuice at half of mMaxJuice, and painting is allowed only while mCurJuice stays above that
 * floor. Of the shown methods, only SetPos (also reached through ResetPos) turns gravity and
 * dynamics back on after Sleep.
 */
using DG.Tweening;
using Es.InkPainter;
using UnityEngine;

public class PlayerCtrl : BaseMonoBehaviour
{
    /// <summary>
    /// Paint brush
    /// </summary>
    public Brush brush;
    /// <summary>
    /// State
    /// </summary>
    [HideInInspector]
    public PlayerState state;

    /// <summary>
    /// Remain juice
    /// </summary>
    public int remainJuice
    {
        get
        {
            // While painting is possible, this reports current juice rounded; once juice falls to
            // the floor it reports the floor itself, so the value never shows below mRemainJuice.
            return canPaint ? mCurJuice.RoundToInt() : mRemainJuice;
        }
    }

    /// <summary>
    /// Fill charge property
    /// </summary>
    public float fillJuice
    {
        get
        {
            // Maps the paintable span to a fill of 0.2 to 1.0. With max 100 and floor 50, full
            // juice gives 1.6 - 0.6 = 1.0 and 50 gives 0.8 - 0.6 = 0.2, matching the fixed 0.2
            // returned once painting stops; this works because the floor is half the capacity.
            return canPaint ? 1.6f * mCurJuice / mMaxJuice - 0.6f : 0.2f;
        }
    }

    /// <summary>
    /// Can paint
    /// </summary>
    public bool canPaint
    {
        get
        {
            // Painting is allowed only while juice is strictly above the floor, which is half the
            // capacity (50 of 100, or 100 of 200 after doubling).
            return mCurJuice > mRemainJuice;
        }
    }

    /// <summary>
    /// Speed
    /// </summary>
    public Vector3 speed
    {
        get
        {
            return mBody.velocity;
        }
    }

    /// <summary>
    /// Game manager
    /// </summary>
    private GameManager mGame;
    /// <summary>
    /// Prefs manager
    /// </summary>
    private PrefsManager mPrefs;
    /// <summary>
    /// Audio manager
    /// </summary>
    private AudioManager mAudio;
    /// <summary>
    /// Current position
    /// </summary>
    private Vector3 mPos = Vector3.zero;
    /// <summary>
    /// Last position
    /// </summary>
    private Vector3 mLastPos = Vector3.zero;
    /// <summary>
    /// Current delta
    /// </summary>
    private Vector3 mDst = Vector3.zero;
    /// <summary>
    /// Max juice
    /// </summary>
    private float mMaxJuice = 100f;
    /// <summary>
    /// Current juice
    /// </summary>
    private float mCurJuice = 100f;
    /// <summary>
    /// Remain juice
    /// </summary>
    private int mRemainJuice = 50;
    /// <summary>
    /// Cached rigidbody
    /// </summary>
    private Rigidbody mBody;
    /// <summary>
    /// Cached ink canvas
    /// </summary>
    private InkCanvas mCanvas;
    /// <summary>
    /// Is on stage
    /// </summary>
    private bool mIsOnStage;
    /// <summary>
    /// Raycast result
    /// </summary>
    private RaycastHit mHit;
    /// <summary>
    /// Cached transform
    /// </summary>
    private Transform mCache;
    /// <summary>
    /// Cached effect name
    /// </summary>
    private string mEffect;
    /// <summary>
    /// Cached effect name
    /// </summary>
    private string mLastEffect;
    /// <summary>
    /// Last time
    /// </summary>
    private float mLastTime;
    /// <summary>
    /// Last remain juice
    /// </summary>
    private int mLastRemainJuice = 100;
    /// <summary>
    /// Last update time
    /// </summary>
    private float mLastUpdateTime;
    /// <summary>
    /// Cached game object
    /// </summary>
    private GameObject mCurrent;
    /// <summary>
    /// Available paint directions
    /// </summary>
    private Vector3[] mDirs;
    /// <summary>
    /// Projection offset
    /// </summary>
    private float mOffset;
    /// <summary>
    /// Iteration variable
    /// </summary>
    private int mI;
    /// <summary>
    /// Award effect
    /// </summary>
    private GameObject mEffectAward;
    /// <summary>
    /// Shadow ctrl
    /// </summary>
    private CharacterShadowTest_ObviRia mShadow;
    /// <summary>
    /// Last time
    /// </summary>
    private float mLastTriggerTime;

    void Start()
    {
        mGame = SceneSingleton<GameManager>.Instance;
        mPrefs = SceneSingleton<PrefsManager>.Instance;
        mAudio = GlobalSingleton<AudioManager>.Instance;
        mBody = rigidbody;
        mShadow = GetComponent<CharacterShadowTest_ObviRia>();
        mShadow.SetLightTrans(mGame.GetBallLightTrans());
        // Resumes from the juice persisted by SetRemainJuice, which defaults to 100 on a fresh
        // save.
        mCurJuice = mPrefs.remainJuice;

        // A saved value above 100 cannot fit the normal capacity of 100, so capacity and floor are
        // doubled together, keeping the floor at half the capacity for canPaint and fillJuice.
        if (mCurJuice > 100)
        {
            mMaxJuice *= 2;
            mRemainJuice *= 2;
        }
    }

    void Update()
    {
        switch (state)
        {
            case PlayerState.Move:
                {
                    // Position is measured in the stage's local space, so the stage's own rotation
                    // or movement does not count as travel.
                    mPos = mGame.stage.InverseTransformPoint(mTrans.position);
                    mDst = mPos - mLastPos;
                    // Only horizontal travel costs juice; height changes from falling and bouncing
                    // are dropped. Example for the cost below: travelling 2.52 units in a set with
                    // levelCount 2 costs 2.52 / 1.26 / 2 = 1 juice.
                    mDst.y = 0;
                    mLastPos = mPos;

                    // cost juice by distance
                    if (!mGame.isSpecial)
                        mCurJuice -= mDst.magnitude / 1.26f / mPrefs.curLevelSet.levelCount;

                    // save charge properties
                    if (Time.time - mLastUpdateTime > 0.2f)
                    {
                        // Throttled to roughly five times a second: the UI is told through
                        // ChangeCurJuice, and the juice is written to PlayerPrefs so that Start
                        // reads it back after a restart.
                        mLastUpdateTime = Time.time;
                        MsgCenter.SendMsg("ChangeCurJuice");
                        mPrefs.SetRemainJuice(mCurJuice);
                    }
                }
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Is on stage
    /// </summary>
    /// <returns></returns>
    private bool IsOnStage()
    {
        // Casts 0.4 units along the stage's down axis against layer mask 512 only; the hit is kept
        // in mHit for the painting and sound code that follows.
        mIsOnStage = Physics.Raycast(mTrans.position, -mGame.stage.up, out mHit, 0.4f, 512);

        return mIsOnStage;
    }

    void FixedUpdate()
    {
        switch (state)
        {
            case PlayerState.Move:
                {
                    // Impacts are rate-limited. mLastTime is refreshed on each landing or side
                    // hit, so any further impact within the next 0.2 s is ignored.
                    if (Time.time - mLastTime > 0.2f)
                    {
                        // if speed is high enough
                        if (mBody.velocity.sqrMagnitude > 8 * 8)
                        {
                            // is falling
                            if (Vector3.Angle(mBody.velocity, -mGame.stage.up) < 30)
                            {
                                // is on stage
                                if (IsOnStage())
                                {
                                    // paint stage
                                    if (canPaint && mHit.transform.IsTagOf("Stage"))
                                    {
                                        // Default effect name, used when the fruit id matches none
                                        // of the cases below.
                                        mEffect = "TK_teXiao_diMianBao_01_bai";

                                        // The effect variant is chosen by the selected fruit id,
                                        // and several ids share one variant.
                                        switch (mPrefs.fruit)
                                        {
                                            case 3:
                                            case 4:
                                            case 5:
                                            case 11:
                                            case 13:
                                                mEffect = "TK_teXiao_diMianBao_01_hong";
                                                break;

                                            case 1:
                                            case 10:
                                            case 12:
                                                mEffect = "TK_teXiao_diMianBao_01_huang";
                                                break;

                                            case 0:
                                            case 6:
                                                mEffect = "TK_teXiao_diMianBao_01_lv";
                                                break;

                                            case 7:
                                            case 8:
                                                mEffect = "TK_teXiao_diMianBao_01_zi";
                                                break;

                                            default:
                                                break;
                                        }

                                        // Only one impact effect instance is kept. It is created
                                        // on the first paint and parented to the stage so that it
                                        // moves with it.
                                        if (mCache == null)
                                        {
                                            mCache = Tools.InstantiateRes("Game/Effect/" + mEffect).transform;
                                            mCache.SetParent(mGame.stage);
                                            mCache.SetPos(mHit.point).SetLocalEulerAngles(new Vector3(-90, 0, 0));
                                        }
                                        else
                                        {
                                            // If the fruit has not changed since the last impact,
                                            // the existing effect is moved to the new hit point
                                            // and replayed instead of spawning another.
                                            if (mLastEffect.Equals(mEffect))
                                            {
                                                mCache.SetPos(mHit.point).SetLocalEulerAngles(new Vector3(-90, 0, 0));
                                                mCache.particleSystem.Play(true);
                                            }
                                            else
                                            {
                                                // A different effect name means a different prefab,
                                                // so the old instance is destroyed and replaced.
                                                Tools.DestroyGO(mCache.gameObject, 0);
                                                mCache = Tools.InstantiateRes("Game/Effect/" + mEffect).transform;
                                                mCache.SetParent(mGame.stage);
                                                mCache.SetPos(mHit.point).SetLocalEulerAngles(new Vector3(-90, 0, 0));
                                            }
                                        }

                                        mLastEffect = mEffect;

                                        // The brush is enlarged for the landing splat and set back
                                        // to 0.05 right after, so other paint calls sharing this
                                        // brush use the smaller size; a random rotation varies
                                        // each splat.
                                        brush.Scale = 0.09f;
                                        brush.RotateAngle = Random.Range(0, 360);
                                        mCanvas = mHit.transform.GetComponent<InkCanvas>();
                                        mCanvas.Paint(brush, mHit);
                                        brush.Scale = 0.05f;
                                    }

                                    // The cooldown, vibration and sound apply to every fast
                                    // landing on this layer, even when no paint is laid because
                                    // juice is at the floor or the surface is not tagged Stage.
                                    mLastTime = Time.time;
                                    Platform.Vibrate();

                                    // Surfaces tagged Glass get their own hit sound.
                                    if (mHit.transform.IsTagOf("Glass"))
                                        mAudio.PlaySound("hit_glass");
                                    else
                                        mAudio.PlaySound("hit_ground");
                                }
                            }
                            else
                            {
                                // A fast move that is not pointing down is checked for a wall
                                // ahead. The ray starts 0.1 units below the centre and looks 0.4
                                // units along the velocity on the same layer mask; a hit only
                                // vibrates and restarts the cooldown.
                                if (Physics.Raycast(mTrans.position - 0.1f * mGame.stage.up, mBody.velocity, 0.4f, 512))
                                {
                                    mLastTime = Time.time;
                                    Platform.Vibrate();
                                }
                            }
                        }
                    }
                }
                break;

            default:
                break;
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // Zones count only while the ball is moving. Sleep switches the state, so a zone is not
        // handled again while the ball sits in it.
        if (state != PlayerState.Move)
            return;

        if (other.IsTagOf("Interval"))
        {
            // A second Interval entry within 0.6 s is ignored.
            if (Time.time - mLastTriggerTime < 0.6f)
                return;

            // Logs the win analytics event, bucketed by level id: up to 100, up to 200, then
            // above.
            if (mGame.curLevelID <= 100)
                Flurry.LogEvent("Part", "win_a", mGame.curLevelID);
            else if (mGame.curLevelID <= 200)
                Flurry.LogEvent("Part", "win_b", mGame.curLevelID);
            else
                Flurry.LogEvent("Part", "win_c", mGame.curLevelID);

            mLastTriggerTime = Time.time;

            Sleep();
            // In the zone's local space x and z are zeroed and the height is kept, then the point
            // is converted back, which places the ball on the zone's local y axis at its current
            // height.
            var dis = other.transform.InverseTransformPoint(mTrans.position);
            dis.x = 0;
            dis.z = 0;
            mTrans.position = other.transform.TransformPoint(dis);
            // The juice at this checkpoint becomes the lower bound that RefillJuice restores to.
            mLastRemainJuice = remainJuice;
            mGame.ForceRevertStage();
        }
        else if (other.IsTagOf("End"))
        {
            if (mGame.curLevelID <= 100)
                Flurry.LogEvent("Part", "win_a", mGame.curLevelID);
            else if (mGame.curLevelID <= 200)
                Flurry.LogEvent("Part", "win_b", mGame.curLevelID);
            else
                Flurry.LogEvent("Part", "win_c", mGame.curLevelID);

            Sleep();
            var dis = other.transform.InverseTransformPoint(mTrans.position);
            dis.x = 0;
            dis.z = 0;
            mTrans.position = other.transform.TransformPoint(dis);
            // Banks the leftover juice into the selected fruit's total; PrefsManager.AddJuice also
            // advances the saved level.
            mPrefs.AddJuice(remainJuice);
            // The clear screen appears 0.9 s later. Invoke finds the method by its name, so
            // renaming LevelClear would break this call.
            Invoke("LevelClear", 0.9f);
        }
    }

    private void LevelClear()
    {
        SceneSingleton<UIManager>.Instance.LevelClear();
    }

    /// <summary>
    /// Wake up rigidbody
    /// </summary>
    public void WakeUp()
    {
        // Only a sleeping body is woken; a body left kinematic by Sleep stays kinematic.
        if (mBody.IsSleeping())
            mBody.WakeUp();
    }

    /// <summary>
    /// Sleep rigidbody
    /// </summary>
    public void Sleep()
    {
        mGame.StopAudioRoll();
        // A kinematic body without gravity stays exactly where the trigger snapped it.
        mBody.useGravity = false;
        mBody.isKinematic = true;
        mBody.Sleep();
        state = PlayerState.Sleep;
    }

    /// <summary>
    /// Reset the position
    /// </summary>
    public void ResetPos(Vector3 pos)
    {
        mTrans.ResetEulerAngles();
        SetPos(pos);
    }

    /// <summary>
    /// Set the position
    /// </summary>
    public void SetPos(Vector3 pos)
    {
        // mLastPos is reset to the new point, so the next Update measures travel from here and the
        // teleport itself costs no juice.
        mLastPos = mGame.stage.InverseTransformPoint(pos);
        mTrans.SetPos(pos);
        mBody.useGravity = true;
        mBody.isKinematic = false;
        mBody.WakeUp();
    }

    /// <summary>
    /// Change the character appearance
    /// </summary>
    public void ChangeCharacter(int i)
    {
        // Ids past the end of the fruit list are ignored, leaving the current model in place.
        if (i >= Data.FruitList.Count)
            return;

        // The previous model is destroyed before the new one is attached, so this method keeps a
        // single model under the ball.
        if (mCurrent != null)
            Tools.DestroyGO(mCurrent, 0);
        mCurrent = Tools.InstantiateRes("Game/Character/" + Data.FruitList[i].name);
        mCurrent.transform.SetParentAndReset(mTrans);
        // The brush takes the fruit's paint color, and the choice is saved through SetFruit, which
        // also broadcasts ChangeFruit.
        brush.Color = Data.FruitList[i].paintColor;

        mPrefs.SetFruit(i);
    }

    /// <summary>
    /// Paint side
    /// </summary>
    private void PaintSide()
    {
        // Eight directions in the stage's horizontal plane, 45 degrees apart, starting at forward
        // and turning toward right.
        mDirs = new Vector3[8];
        mDirs[0] = mGame.stage.forward;
        mDirs[1] = mGame.stage.forward + mGame.stage.right;
        mDirs[2] = mGame.stage.right;
        mDirs[3] = mGame.stage.right - mGame.stage.forward;
        mDirs[4] = -mGame.stage.forward;
        mDirs[5] = -mGame.stage.forward - mGame.stage.right;
        mDirs[6] = -mGame.stage.right;
        mDirs[7] = mGame.stage.forward - mGame.stage.right;

        // Stops at the first direction that lays paint, so each call makes at most one side splat.
        for (mI = 0; mI < mDirs.Length; mI++)
        {
            if (PaintDir(mDirs[mI]))
                break;
        }
    }

    /// <summary>
    /// Paint in a certain direction
    /// </summary>
    /// <returns></returns>
    private bool PaintDir(Vector3 dir)
    {
        // The ray starts 0.08 units below the ball's centre and reaches 0.4 units. Only hits
        // tagged Stage with an InkCanvas on the object or one of its children are painted, using
        // the brush's current scale.
        if (Physics.Raycast(mTrans.position - 0.08f * mGame.stage.up, dir, out mHit, 0.4f, 512))
        {
            if (mHit.transform.IsTagOf("Stage"))
            {
                mCanvas = mHit.transform.GetComponentInChildren<InkCanvas>();

                if (mCanvas != null)
                {
                    brush.RotateAngle = Random.Range(0, 360);
                    mCanvas.Paint(brush, mHit);
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Next level with max juice
    /// </summary>
    public void NextLevel()
    {
        // Restores the normal capacity, floor and a full tank, undoing any doubling from the
        // previous level.
        mMaxJuice = 100f;
        mRemainJuice = 50;
        mCurJuice = mMaxJuice;
        mLastRemainJuice = (int)mMaxJuice;
    }

    /// <summary>
    /// Double the juice in the level
    /// </summary>
    public void DoubleJuice()
    {
        // The current remainJuice is broadcast before doubling, so listeners receive the value
        // from before the doubling. Capacity, current juice and floor are then doubled together,
        // keeping the floor at half. Example: 80 of 100 with floor 50 becomes 160 of 200 with
        // floor 100.
        MsgCenter.SendMsg("AddJuice", remainJuice);
        mMaxJuice *= 2;
        mCurJuice *= 2;
        mRemainJuice *= 2;

        // The award effect is created once on layer 0 and replayed on later doublings.
        if (mEffectAward == null)
        {
            mEffectAward = NGUITools.AddChild(mGO, Resources.Load<GameObject>("Game/Effect/effect_daoJu_jiangLiBao_qiu"));
            mEffectAward.layer = 0;
        }

        mEffectAward.particleSystem.Play(true);
    }

    /// <summary>
    /// Refill juice in current level
    /// </summary>
    public void RefillJuice()
    {
        // Refill takes the larger of the juice saved at the last Interval and a step-based amount.
        // Example: capacity 100, levelCount 3 and curStep 2 give 100 - (10 - 2) * 2 = 84, so with
        // 70 saved the refill is 84.
        mCurJuice = Mathf.Max(mLastRemainJuice, mMaxJuice - (10 - (mPrefs.curLevelSet.levelCount - 2) * 2) * mGame.curStep);
    }

    /// <summary>
    /// Enable/disable shadow
    /// </summary>
    /// <param name="flag"></param>
    public void EnableShadow(bool flag)
    {
        // Both shadow calls do nothing when no shadow component was found.
        if (mShadow != null)
            mShadow.EnableProjector(flag);
    }

    /// <summary>
    /// Set casting distance
    /// </summary>
    /// <param name="isShort"></param>
    public void SetCastDst(bool isShort = false)
    {
        if (mShadow != null)
        {
            if (isShort)
                mShadow.ShortCastingDistance();
            else
                mShadow.RevertCastingDistance();
        }
    }
}
