/*
 * Panel base that manages its own dialogs the way the UI manager manages panels, with a stack of
 * open dialogs, a cache of one hidden dialog per name, and a back queue. Back goes to the newest
 * dialog's Back while any handler is registered, and falls back to PanelBack otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Panel 主要是用于不同的View Menu GameMain Dialog
/// </summary>
public class BaseUIPanel : BaseUIDialog
{
    #region Dialog
    protected Dictionary<string, BaseUIDialog> mCache = new Dictionary<string, BaseUIDialog>();
    protected List<BaseUIDialog> mUIDialogs = new List<BaseUIDialog>();//window stack
    protected List<Action> mBackQueue = new List<Action>();

    #region Back method
    public override void Back()
    {
        if (CanGoBack())
        {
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
        else
        {
            PanelBack();
        }
    }

    public virtual void PanelBack()
    {
    }

    protected bool CanGoBack()
    {
        return mBackQueue.Count > 0;
    }
    #endregion

    protected virtual BaseUIDialog OpenDialog(GameObject parent, string dName, bool isSingle = true)
    {
        BaseUIDialog dialog;
        if (isSingle)
        {
            // With isSingle, an already open dialog matching dName is returned as it is, with no
            // new handlers and no new back entry.
            dialog = mUIDialogs.FindElement(dName);
            if (dialog != null)
            {
                return dialog;
            }
        }

        if (mCache.TryGetValue(dName, out dialog))
        {
            dialog.Show();
            mCache.Remove(dName);
        }
        else
        {
            dialog = parent.AddChild("UI/Dialog/" + dName).GetComponent<BaseUIDialog>();
        }
        // OnDialogHided undoes these subscriptions, so reopening a cached dialog does not stack
        // duplicate handlers.
        dialog.onBack += OnDialogBack;
        dialog.onHided += OnDialogHided;
        dialog.onDestroy += OnDialogClosed;
        RegistBackEvent(dialog.Back);
        mUIDialogs.Add(dialog);
        return dialog;
    }

    protected BaseUIDialog OpenDialog(string dName, bool isSingle = true)
    {
        // Places the dialog under this panel's own GameObject.
        return OpenDialog(mGO, dName, isSingle);
    }

    protected void OnDialogClosed(BaseUIDialog dialog)
    {
        mUIDialogs.Remove(dialog);
        LogoutBackEvent(dialog.Back);
    }

    protected void OnDialogHided(BaseUIDialog dialog)
    {
        // onBack is cleared as well, since OpenDialog subscribes it together with the other two.
        dialog.onBack = null;
        dialog.onHided = null;
        dialog.onDestroy = null;
        mUIDialogs.Remove(dialog);
        LogoutBackEvent(dialog.Back);
        if (mCache.ContainsKey(dialog.name))
        {
            Tools.DestroyGO(dialog.gameObject);//one hidden dialog of a name is kept
        }
        else
        {
            mCache.Add(dialog.name, dialog);
        }
    }

    public void RegistBackEvent(Action goBack)
    {
        mBackQueue.Add(goBack);
    }

    public void LogoutBackEvent(Action goBack)
    {
        mBackQueue.Remove(goBack);
    }

    protected virtual void OnDialogBack(BaseUIDialog dialog)
    {
    }

    protected virtual void DestroyAllDialogs()
    {
        // This loop only destroys. Each dialog leaves mUIDialogs and the back queue later, through
        // the onDestroy callback that BaseUIDialog raises in OnDestroy.
        for (int i = mUIDialogs.Count - 1; i >= 0; i--)
        {
            Tools.DestroyGO(mUIDialogs[i].gameObject);
        }
    }
    #endregion
}
