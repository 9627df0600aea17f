/*
 * Panel counterpart of the tween dialog. Opening and closing are left to DOOpen and DOClose
 * overrides, and widgets in tweeners are found by name prefix.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UITweenPanel : BaseUIPanel
{
    public List<UIWidget> tweeners;
    public float openTime = 0.4f;
    public float closeTime = 0.3f;

    protected override void Start()
    {
        ExecuteAction(onShow);
        // mCanClose is not set here, so Close and Hide stay no-ops until it becomes true.
        BeforeStart();
        DOOpen();
    }

    public override void Close()
    {
        if (mCanClose)
        {
            mCanClose = false;
            BeforeClose();
            // Leaves the GameObject in place, and onClose is raised right after the close tween
            // starts.
            DOClose();
            ExecuteAction(onClose);
        }
    }

    public override void Show()
    {
        if (!mGO.activeInHierarchy && !mCanClose)
        {
            mGO.Active(true);
            BeforeShow();
            DOOpen();
            ExecuteAction(onShow);
        }
    }

    public override void Hide()
    {
        if (mCanClose)
        {
            BeforeHide();
            mCanClose = false;
            DOClose();
            // onHided is not raised, so the UI manager's OnPanelHided cache step does not run from
            // this call.
            ExecuteAction(onHide);
        }
    }

    protected virtual void DOOpen() { }

    protected virtual void DOClose() { }

    protected UIWidget FindTweener(string tName)
    {
        UIWidget temp;
        for (int i = 0, count = tweeners.Count; i < count; i++)
        {
            temp = tweeners[i];
            if (temp.name.StartsWith(tName))
            {
                return temp;
            }
        }
        return null;
    }
}
