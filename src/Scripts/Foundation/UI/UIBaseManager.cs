/*
 * Singleton base that owns the stack of open panels and a queue of back handlers. OpenPanel reuses
 * a hidden panel from mCache or creates one under UI/Panel/, hooks its onHided and onDestroy, and
 * pushes its Back handler. Escape calls the newest handler. A hidden panel moves into the cache,
 * while a destroyed one is only dropped from the stack.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public abstract class BaseUIManager<T> : GlobalSingleton<T> where T : BaseUIManager<T>
{
    protected Dictionary<string, BaseUIPanel> mCache = new Dictionary<string, BaseUIPanel>();
    protected List<BaseUIPanel> mUIPanels = new List<BaseUIPanel>();
    protected List<Action> mBackQueue = new List<Action>();
    #region MonoBehaviour
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            GoBack();
        }
        OnUpdate();
    }
    #endregion
    /// <summary>
    /// overwrite in subclass to update
    /// </summary>
    protected virtual void OnUpdate(){}

    #region Open Panel
    public void PauseGame()
    {
        // The IsPanelOpen check stops repeated calls from opening a second Pause panel.
        if (!IsPanelOpen("Pause"))
        {
            Time.timeScale = 0;
            OpenPanel("Pause");
        }
    }

    public void OpenUISetting()
    {
        OpenPanel("Setting");
    }

    public void ExitGame()
    {
        OpenPanel("Exit");
    }
    #endregion
    #region Panel Manager
    protected BaseUIPanel OpenPanel(string pName)
    {
        BaseUIPanel panel;
        if (mCache.TryGetValue(pName, out panel))
        {
            panel.Show();
            // A reused panel leaves the cache, so while open it is tracked only in mUIPanels.
            mCache.Remove(pName);
        }
        else
        {
            panel = mGO.AddChild("UI/Panel/" + pName).GetComponent<BaseUIPanel>();
        }
        panel.onHided += OnPanelHided;
        panel.onDestroy += OnPanelClosed;
        RegistBackEvent(panel.Back);
        mUIPanels.Add(panel);
        return panel;
    }

    protected void Clear()
    {
        for (int i = 0, count = mUIPanels.Count; i < count; i++)
        {
            Tools.DestroyGO(mUIPanels[i].gameObject);
        }
        mUIPanels.Clear();
        mBackQueue.Clear();
    }

    protected string PeekPanelName()
    {
        int count = mUIPanels.Count;
        if (count > 0)
        {
            return mUIPanels[count - 1].name;
        }
        return string.Empty;
    }

    protected BaseUIPanel FindPanel(string name)
    {
        BaseUIPanel temp;
        for (int i = 0, count = mUIPanels.Count; i < count; i++)
        {
            temp = mUIPanels[i];
            // This is a prefix match: any open panel whose name begins with the text matches, and
            // the oldest such panel is returned.
            if (temp.name.StartsWith(name))
            {
                return temp;
            }
        }
        return null;
    }

    protected void ClosePanel(string name)
    {
        BaseUIPanel temp = FindPanel(name);
        if (temp != null)
        {
            temp.Close();
        }
    }

    protected bool IsPanelOpen(string name)
    {
        return FindPanel(name) != null;
    }


    /// <summary>
    /// On Panel Closed
    /// </summary>
    /// <param name="uiPanel"></param>
    protected void OnPanelClosed(BaseUIDialog uiPanel)
    {
        mUIPanels.Remove((BaseUIPanel)uiPanel);
        // Delegates to the same method on the same instance compare equal, so this removes the
        // entry that OpenPanel registered.
        LogoutBackEvent(uiPanel.Back);
    }

    /// <summary>
    /// On Panel Hided
    /// </summary>
    /// <param name="uiPanel"></param>
    protected void OnPanelHided(BaseUIDialog uiPanel)
    {
        // The handlers are detached because OpenPanel adds them again when the cached panel is
        // reused. Without this, each reopen would add another subscription.
        uiPanel.onHided = null;
        uiPanel.onDestroy = null;
        mUIPanels.Remove((BaseUIPanel)uiPanel);
        LogoutBackEvent(uiPanel.Back);
        if (mCache.ContainsKey(uiPanel.name))
        {
            Tools.DestroyGO(uiPanel.gameObject);//one hidden panel of a name is kept
        }
        else
        {
            mCache.Add(uiPanel.name, (BaseUIPanel)uiPanel);
        }
    }
    #endregion
    #region Back Event
    public void RegistBackEvent(Action goBack)
    {
        mBackQueue.Add(goBack);
    }

    public void LogoutBackEvent(Action goBack)
    {
        mBackQueue.Remove(goBack);
    }

    protected void GoBack()
    {
        if (!CanGoBack())
        {
            return;
        }
        // Only the newest handler runs. A null entry is removed instead of run, so the next Escape
        // reaches the handler below it.
        Action onBack = mBackQueue[mBackQueue.Count - 1];
        if (onBack == null)
        {
            mBackQueue.Remove(onBack);//remove null back event
        }
        else
        {
            onBack();
        }
    }

    protected bool CanGoBack()
    {
        // Back navigation is blocked while any panel whose name starts with Loading is open.
        return mBackQueue.Count > 0 && !IsPanelOpen("Loading");
    }
    #endregion
    #region UI Misc
    public Vector3 GetUIPos(GameObject go)
    {
        // Converts the object's world position into the manager's local space.
        return mTrans.InverseTransformPoint(go.transform.position);
    }

    public Vector3 GetUIPos<S>(S com) where S : Component
    {
        return mTrans.InverseTransformPoint(com.transform.position);
    }
    #endregion
}
