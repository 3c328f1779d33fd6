// Stand-in for the EZ GUI controls (global namespace, as the game uses them): buttons, toggles,
// text fields, panels, labels and sprites. A plain replacement that draws nothing. OnInput is a
// control's entry for input, which the host calls with a tap.
using System.Collections.Generic;
using UnityEngine;

public interface IUIObject { }

public struct POINTER_INFO
{
    public enum INPUT_EVENT { NO_CHANGE, TAP }

    public INPUT_EVENT evt;
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public delegate void EZValueChangedDelegate(IUIObject obj);

public delegate void SpriteAnimCompleteDelegate(SpriteBase sprite);

public class UIControl : MonoBehaviour, IUIObject
{
    private EZInputDelegate inputDelegate;
    protected bool disabled;

    public void AddInputDelegate(EZInputDelegate del) { inputDelegate += del; }

    /// <summary>Replaces all input delegates; null clears them.</summary>
    public void SetInputDelegate(EZInputDelegate del) { inputDelegate = del; }

    /// <summary>The delegates get the input; a tap that reached the control enabled also takes
    /// the control's own action, even if a delegate disables it meanwhile.</summary>
    public void OnInput(POINTER_INFO ptr)
    {
        if (disabled)
            return;
        if (inputDelegate != null)
            inputDelegate(ref ptr);
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
            OnTap();
    }

    protected virtual void OnTap() { }
}

public class UIButton : UIControl
{
    public enum CONTROL_STATE { NORMAL, DISABLED }

    public string Text = string.Empty;

    public void SetControlState(CONTROL_STATE state) { disabled = state == CONTROL_STATE.DISABLED; }
}

public class UIBtnLoadScene : UIButton
{
    public string scene;

    protected override void OnTap() { Application.LoadLevel(scene); }
}

public class UIBtnWWW : UIButton
{
    public string URL;

    protected override void OnTap() { Application.OpenURL(URL); }
}

/// <summary>Two states; a tap moves to the next one, then calls the delegates.</summary>
public class UIStateToggleBtn : UIControl
{
    private int state;
    private EZValueChangedDelegate changed;

    public int StateNum { get { return state; } }

    /// <summary>
    /// The suppressTransition argument is ignored in this stub. In EZ GUI it decides whether the
    /// state change plays its transition.
    /// </summary>
    public void SetToggleState(int s, bool suppressTransition) { state = s; }

    public void AddValueChangedDelegate(EZValueChangedDelegate del) { changed += del; }

    protected override void OnTap()
    {
        // A tap here only alternates between states 0 and 1. EZ GUI's toggle button instead steps
        // through as many states as it defines.
        state = (state + 1) % 2;
        if (changed != null)
            changed(this);
    }
}

public class UITextField : UIControl
{
    private string content = string.Empty;

    public string Content { get { return content; } }

    public void SetInputText(string text, ref int insert)
    {
        content = text;
        insert = text.Length;
    }
}

public class UIPanel : MonoBehaviour { }

public class UIPanelManager : MonoBehaviour
{
    public enum MENU_DIRECTION { Forwards }

    public UIPanel CurrentPanel { get; private set; }

    public static UIPanelManager instance { get { return (UIPanelManager)First(typeof(UIPanelManager)); } }

    internal static Object First(System.Type type)
    {
        Object[] found = FindObjectsOfType(type);
        return found.Length > 0 ? found[0] : null;
    }

    /// <summary>Shows the panel and hides the one brought in before.</summary>
    public void BringIn(UIPanel panel)
    {
        if (CurrentPanel != null && CurrentPanel != panel)
            CurrentPanel.gameObject.active = false;
        panel.gameObject.active = true;
        CurrentPanel = panel;
    }

    /// <summary>
    /// The direction is ignored in this stub, whereas EZ GUI uses it to choose the transition
    /// played.
    /// </summary>
    public void BringIn(UIPanel panel, MENU_DIRECTION direction) { BringIn(panel); }
}

public class UICameraSettings
{
    public Camera camera;
}

public class UIManager : MonoBehaviour
{
    public UICameraSettings[] uiCameras = new UICameraSettings[0];

    public static UIManager instance { get { return (UIManager)UIPanelManager.First(typeof(UIManager)); } }
}

public class UIScrollList : MonoBehaviour
{
    public GameObject[] sceneItems = new GameObject[0];
}

public class SpriteText : MonoBehaviour
{
    public string Text = string.Empty;
    public Color color = Color.white;

    public void SetColor(Color c) { color = c; }
}

/// <summary>Named frames played at 15 frames a second.</summary>
public class SpriteAnimation
{
    internal const float framerate = 15f;
    public string name;
    public int frameCount = 1;
    internal int position;

    public int GetCurPosition() { return position; }

    public int GetFrameCount() { return frameCount; }
}

public class SpriteBase : MonoBehaviour
{
    public SpriteAnimation[] animations = new SpriteAnimation[0];
    public int defaultAnim;
    public bool playAnimOnStart;
    private int curAnim;
    private float animTime;
    private bool playing;
    private SpriteAnimCompleteDelegate animComplete;

    private void Start()
    {
        if (playAnimOnStart)
            PlayAnim(defaultAnim);
    }

    private void Update()
    {
        if (!playing)
            return;
        animTime += Time.deltaTime;
        SpriteAnimation anim = animations[curAnim];
        int frame = (int)(animTime * SpriteAnimation.framerate);
        anim.position = frame < anim.frameCount ? frame : anim.frameCount - 1;
        if (frame >= anim.frameCount)
        {
            playing = false;
            SpriteAnimCompleteDelegate d = animComplete;
            animComplete = null;
            if (d != null)
                d(this);
        }
    }

    public void PlayAnim(int index)
    {
        curAnim = index;
        animTime = 0;
        animations[index].position = 0;
        playing = true;
    }

    public void PlayAnim(string name)
    {
        for (int i = 0; i < animations.Length; i++)
            if (animations[i].name == name)
                PlayAnim(i);
    }

    public SpriteAnimation GetCurAnim() { return animations.Length > 0 ? animations[curAnim] : null; }

    public void SetCurFrame(int index) { GetCurAnim().position = index; }

    /// <summary>Called once when a played animation ends, then cleared.</summary>
    public void SetAnimCompleteDelegate(SpriteAnimCompleteDelegate del) { animComplete = del; }

    internal override void OnCloned()
    {
        base.OnCloned();
        animations = System.Array.ConvertAll(animations, a => new SpriteAnimation { name = a.name, frameCount = a.frameCount });
    }
}

public class PackedSprite : SpriteBase { }

public class Sprite : SpriteBase { }

public class SimpleSprite : MonoBehaviour
{
    public float width, height;
    public Texture2D texture;
    public int pixelWidth, pixelHeight;

    public void SetSize(float width, float height)
    {
        this.width = width;
        this.height = height;
    }

    public void SetTexture(Texture2D tex) { texture = tex; }

    public void SetPixelDimensions(int width, int height)
    {
        pixelWidth = width;
        pixelHeight = height;
    }
}
