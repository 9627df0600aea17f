using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Dialog 主要是用于同一个界面的不同状态 例如游戏界面 menustart left playing right
/// 1.OnStart-->2.SELF.Start()-->3.OnShow-->4.OnOpened
/// </summary>
public class BaseUIDialog : BaseMonoBehaviour
{
    public Action<BaseUIDialog> onStart;
    public Action<BaseUIDialog> onShow;
    public Action<BaseUIDialog> onOpened;
    public Action<BaseUIDialog> onBack;
    public Action<BaseUIDialog> onHide;
    public Action<BaseUIDialog> onHided;
    public Action<BaseUIDialog> onClose;
    public Action<BaseUIDialog> onDestroy;

    public UIEventListener[] clickEventListeners;
    public UIEventListener[] dragEventListeners;
    public UISprite[] icons;
    public UILabel[] labels;
    public GameObject[] gos;

    protected bool mCanClose;

    #region Properties
    /// <summary>
    /// True from Start or Show until the next Hide or Close.
    /// </summary>
    public bool canClose { get { return mCanClose; } }
    #endregion

    #region Callback
    protected override void Awake()
    {
        base.Awake();
        {
            UIEventListener ev;
            for (int i = 0, count = clickEventListeners.Length; i < count; i++)
            {
                ev = clickEventListeners[i];
                ev.onPress += OnChildPress;
                ev.onClick += OnChildClick;
            }
        }
        {
            UIEventListener ev;
            for (int i = 0, count = dragEventListeners.Length; i < count; i++)
            {
                ev = dragEventListeners[i];
                // A listener in both arrays gets OnChildPress once, not twice.
                if (!clickEventListeners.HasElement(ev))
                {
                    ev.onPress += OnChildPress;
                }
                ev.onDrag += OnChildDrag;
                ev.onDragEnd += OnChildDragEnd;
            }
        }
        // onStart fires inside Awake, so it reaches only handlers set before this object wakes.
        ExecuteAction(onStart);
        InitOnAwake();
    }
    /// <summary>
    /// init params like UIWidgets etc.
    /// </summary>
    protected virtual void InitOnAwake() { }

    /// <summary>
    /// mCanClose is set before onOpened, so onOpened handlers may already Hide or Close.
    /// </summary>
    protected virtual void Start()
    {
        ExecuteAction(onShow);
        BeforeStart();
        mCanClose = true;
        ExecuteAction(onOpened);
    }
    /// <summary>
    /// overwrite in subclass.
    /// always do something ,for example init UI or tween init 
    /// to init UI is not recommend,because the UI will lost the data if you want to reopen the dialog
    /// always do nothing but open tween
    /// Optional: Append to Start after MainDialog finished
    /// </summary>
    protected virtual void BeforeStart() { }

    public virtual void Show()
    {
        // Acts only on a hidden dialog: inactive and not closable. Base Hide only clears the flag,
        // so the object must be deactivated elsewhere, for example in BeforeHide, for Show to run.
        if (!mGO.activeInHierarchy && !mCanClose)
        {
            mGO.Active(true);
            BeforeShow();
            ExecuteAction(onShow);
            mCanClose = true;//as after Start: a shown dialog can hide or close again
        }
    }
    /// <summary>
    /// overwrite in subclass.
    /// Optional: Append to Show after MainDialog finished
    /// </summary>
    protected virtual void BeforeShow() { }

    public virtual void Hide()
    {
        if (mCanClose)
        {
            BeforeHide();
            // The flag is cleared before the callbacks, so a Hide or Close from a handler does
            // nothing.
            mCanClose = false;
            ExecuteAction(onHide);
            // In the base class onHide and onHided fire back to back; the managers cache the
            // dialog on onHided.
            ExecuteAction(onHided);
        }
    }
    /// <summary>
    /// overwrite in subclass.
    /// Optional: Append to Hide
    /// do all hide thing to see 
    /// </summary>
    protected virtual void BeforeHide() { }

    public virtual void Back()
    {
    }


    public virtual void Close()
    {
        if (mCanClose)
        {
            BeforeClose();
            mCanClose = false;
            // DestroyGO defers destruction, so onClose still sees the object. onDestroy follows
            // later from OnDestroy.
            Tools.DestroyGO(mGO);
            ExecuteAction(onClose);
        }
    }
    /// <summary>
    /// overwrite in subclass.
    /// call before Close(); 
    /// Optional: Append to OnClose
    /// do nothing just execute window close tween 
    /// </summary>
    protected virtual void BeforeClose() { }

    /// <summary>
    /// Runs on any destruction, including Close and scene unload. The owners use onDestroy to drop
    /// their entries.
    /// </summary>
    protected virtual void OnDestroy()
    {
        BeforeDestroy();
        ExecuteAction(onDestroy);
    }
    /// <summary>
    /// overwrite in sublass.
    /// call in OnDestroy
    /// Optional: Append to OnDestroy
    /// to release the resource which the dialog using if you dont need
    /// </summary>
    protected virtual void BeforeDestroy() { }
    #endregion
    #region ClickListener
    protected virtual void OnChildPress(GameObject go, bool isPressed) { }

    protected virtual void OnChildDrag(GameObject go, Vector2 delta)
    {
        // Delta is scaled per axis by Phone.XScale and Phone.YScale before subclasses see it.
        OnChildDragWithScale(go, new Vector2(delta.x * Phone.XScale, delta.y * Phone.YScale));
    }

    protected virtual void OnChildDragWithScale(GameObject go, Vector2 delta) { }

    protected virtual void OnChildDragEnd(GameObject go) { }

    protected virtual void OnChildClick(GameObject go) { }
    #endregion
    #region Find 
    protected UISprite FindIcon(string iName)
    {
        return icons.FindElement(iName);
    }

    protected List<UISprite> FindIcons(string prefix)
    {
        return icons.FindElements(prefix);
    }

    protected UILabel FindLabel(string lName)
    {
        return labels.FindElement(lName);
    }

    protected List<UILabel> FindLabels(string prefix)
    {
        return labels.FindElements(prefix);
    }

    protected UIEventListener FindBtn(string bName)
    {
        return clickEventListeners.FindElement(bName);
    }

    protected List<UIEventListener> FindBtns(string prefix)
    {
        return clickEventListeners.FindElements(prefix);
    }

    protected GameObject FindGO(string gName)
    {
        return gos.FindElement(gName);
    }

    protected List<GameObject> FindGOs(string prefix)
    {
        return gos.FindElements(prefix);
    }
    #endregion
    #region Misc
    //保证能够安全执行
    protected void ExecuteAction(Action<BaseUIDialog> action)
    {
        Tools.ExecuteAction(action, this);
    }
    #endregion
}
