// The caller's part of the Foundation UI (BaseUIManager, BaseUIPanel, BaseUIDialog, UIJoystick and
// RealTimeFPS): a manager, a panel and a dialog of its own over blank placeholders, and a run that
// prints what happens, one line a step.
using System.Collections.Generic;
using UnityEngine;

namespace Examples
{
    /// <summary>
    /// The UI root: the Foundation's panel stack, plus a joystick and an FPS label
    /// </summary>
    public class ExampleUI : BaseUIManager<ExampleUI>
    {
        /// <summary>
        /// Build sets onDrag to write each drag vector into pull; Main later adds a printing
        /// handler beside it.
        /// </summary>
        public UIJoystick joystick;
        public UILabel fps;
        /// <summary>
        /// The last vector the joystick's onDrag reported; it stays zero until the first drag.
        /// </summary>
        public Vector2 pull;

        /// <summary>
        /// The names of mUIPanels in list order, joined by commas, for example "Pause".
        /// </summary>
        public string Panels { get { return Names(mUIPanels); } }

        public ExamplePanel Find(string pName)
        {
            // The cast throws InvalidCastException if FindPanel returns a panel of another type; a
            // null result passes through as null.
            return (ExamplePanel)FindPanel(pName);
        }

        /// <summary>
        /// Registers the placeholders, then builds the root with its UI camera, joystick and FPS label
        /// </summary>
        public static ExampleUI Build()
        {
            // Phone's scales are computed from the screen before anything is built.
            Phone.Init();
            // Each registration maps a path to a factory, so the inactive panel or dialog object
            // is built only when that path is loaded.
            Resources.Register("UI/Panel/Pause", () => ExamplePanel.Prefab("Pause", false));
            Resources.Register("UI/Panel/Setting", () => ExamplePanel.Prefab("Setting", true));
            Resources.Register("UI/Dialog/Options", () => ExampleDialog.Prefab("Options"));
            // The root stays inactive while components are added and wired. Their Awake therefore
            // runs only when the root is activated at the end, with the joystick, thumb and label
            // already assigned.
            GameObject root = Inactive("UI Root");
            ExampleUI ui = root.AddComponent<ExampleUI>();
            Child(root, "UICamera").AddComponent<Camera>().gameObject.AddComponent<UICamera>();
            ui.joystick = Child(root, "Joystick").AddComponent<UIJoystick>();
            ui.joystick.thumb = Child(ui.joystick.gameObject, "Thumb").transform;
            ui.joystick.onDrag = v => ui.pull = v;
            ui.fps = Child(root, "FPS").AddComponent<UILabel>();
            // RealTimeFPS sits on the label's own object.
            ui.fps.gameObject.AddComponent<RealTimeFPS>();
            root.SetActive(true);
            return ui;
        }

        public static GameObject Inactive(string name)
        {
            GameObject go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        public static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform);
            return go;
        }

        public static string Names<T>(List<T> list) where T : Component
        {
            // Joins each component's object name with commas; an empty list gives an empty string.
            return string.Join(",", list.ConvertAll(c => c.name));
        }
    }

    /// <summary>
    /// A panel with an options button; the back key closes its top dialog, else the panel (hides it if kept)
    /// </summary>
    public class ExamplePanel : BaseUIPanel
    {
        /// <summary>
        /// When true, the back key hides this panel and keeps it for reuse instead of closing it.
        /// </summary>
        public bool keep;

        public string Dialogs { get { return ExampleUI.Names(mUIDialogs); } }

        public static GameObject Prefab(string name, bool keep)
        {
            GameObject go = ExampleUI.Inactive(name);
            ExamplePanel panel = go.AddComponent<ExamplePanel>();
            panel.keep = keep;
            // There is one click listener, on a BtnOptions child; the drag listeners get an empty
            // array rather than null.
            panel.clickEventListeners = new UIEventListener[] { ExampleUI.Child(go, "BtnOptions").AddComponent<UIEventListener>() };
            panel.dragEventListeners = new UIEventListener[0];
            return go;
        }

        protected override void OnChildClick(GameObject go)
        {
            // FindBtn looks the button up by name, and only a click on BtnOptions opens the
            // Options dialog.
            if (go == FindBtn("BtnOptions").gameObject)
            {
                OpenDialog("Options");
            }
        }

        public override void PanelBack()
        {
            if (keep)
            {
                Hide();
            }
            else
            {
                Close();
            }
        }

        protected override void BeforeHide()
        {
            // Deactivating the object is what leaves a kept panel hidden but still existing.
            mGO.SetActive(false);
        }

        protected override void BeforeClose()
        {
            // Game time runs at normal speed again once this panel closes.
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// A blank dialog that the back key closes
    /// </summary>
    public class ExampleDialog : BaseUIDialog
    {
        public static GameObject Prefab(string name)
        {
            GameObject go = ExampleUI.Inactive(name);
            ExampleDialog dialog = go.AddComponent<ExampleDialog>();
            dialog.clickEventListeners = new UIEventListener[0];
            dialog.dragEventListeners = new UIEventListener[0];
            return go;
        }

        public override void Back()
        {
            Close();
        }
    }

    public static class Program
    {
        public static void Main()
        {
            ExampleUI ui = ExampleUI.Build();
            PlayerLoop.Step();
            // Game time is read before pausing, so the printed pair shows how far Time.time moves
            // during one second of Run while paused.
            float time = Time.time;
            ui.PauseGame();
            PlayerLoop.Run(1);
            Say("pause: panels [{0}], time scale {1}, game time {2:0.00} s -> {3:0.00} s over 1 s", ui.Panels, Time.timeScale, time, Time.time);
            ExamplePanel pause = ui.Find("Pause");
            Tap(pause, "BtnOptions");
            Say("tap BtnOptions: Pause's dialogs [{0}], Options under Pause: {1}", pause.Dialogs, pause.transform.FindChild("Options") != null);
            // The first back key goes to Pause's open Options dialog; the second, with no dialog
            // left, reaches Pause itself.
            Back();
            Say("back key: Pause's dialogs [{0}], panels [{1}]", pause.Dialogs, ui.Panels);
            Back();
            // pause == null uses Unity's equality, which is true once the panel's object has been
            // destroyed.
            Say("back key: panels [{0}], Pause gone: {1}, time scale {2}", ui.Panels, pause == null, Time.timeScale);
            ui.OpenUISetting();
            PlayerLoop.Step();
            ExamplePanel setting = ui.Find("Setting");
            Say("open setting: panels [{0}]", ui.Panels);
            // Setting was built with keep set, so this back key hides it instead of closing it.
            Back();
            Say("back key: panels [{0}], Setting hidden: {1}, kept: {2}", ui.Panels, !setting.gameObject.activeSelf, setting != null);
            ui.OpenUISetting();
            PlayerLoop.Step();
            // The reference comparison checks that opening again reuses the hidden Setting object.
            Say("open setting: panels [{0}], the kept one: {1}", ui.Panels, ui.Find("Setting") == setting);
            Back();
            Say("back key: panels [{0}], Setting hidden again: {1}", ui.Panels, !setting.gameObject.activeSelf);
            // += keeps Build's handler, so pull still updates beside the printout; isDrag is
            // assigned outright.
            ui.joystick.onDrag += v => Say("joystick: thumb at {0}, pull {1}", ui.joystick.thumb.localPosition, v);
            ui.joystick.isDrag = down => Say(down ? "joystick: pressed" : "joystick: released, thumb at " + ui.joystick.thumb.localPosition);
            UICamera.Drag(ui.joystick.gameObject, new Vector2(60, 80), 2);
            PlayerLoop.Run(1);
            Say("after 1 s: FPS label \"{0}\"", ui.fps.text);
        }

        public static void Tap(Component parent, string name)
        {
            // A missing child makes FindChild return null, and reading gameObject from it throws.
            UICamera.Tap(parent.transform.FindChild(name).gameObject);
            PlayerLoop.Step();
        }

        public static void Back()
        {
            // As with Tap, one PlayerLoop step follows the Escape press before the caller prints.
            Input.PressKey(KeyCode.Escape);
            PlayerLoop.Step();
        }

        static void Say(string format, params object[] args)
        {
            System.Console.WriteLine(format, args);
        }
    }
}
