/*
 * Builds the Play scene's objects in code: a game camera, a separate UI camera, the Board with its
 * tuning values, and a canvas whose panels are built by helper methods and stored in the board's
 * fields. Every UI object comes from Rect, which gives it a RectTransform, puts it on the UI layer
 * and adds the listed components. The board exists before the panels are assigned to it, and
 * PlayPanels.Build runs last with the board object and the canvas.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// Builds the Play scene in code, as the scene file held it.
public static class PlayScene
{
    // The screen is 720x1280 and the game camera shows 12.8 units across (GameCamera.devWidth),
    // so the canvas maps its 720 reference pixels onto those 12.8 units.
    const float ViewWidth = 12.8f;
    /// <summary>
    /// 12.8 / 720 is about 0.01778 units per canvas pixel, so the 1280-pixel canvas height comes to
    /// about 22.76 units.
    /// </summary>
    const float CanvasScale = ViewWidth / 720f;

    public static void Build()
    {
        GameObject mainCamera = new GameObject("Main Camera", typeof(Camera), typeof(GameCamera), typeof(WaterWaveEffect));
        // Camera.main returns the enabled camera tagged MainCamera, so it finds this camera and
        // not the UI camera.
        mainCamera.tag = "MainCamera";
        // At z -10 the camera sits in front of objects at z 0, since a Unity camera looks along
        // +z.
        mainCamera.transform.position = new Vector3(0, 0, -10);

        GameObject uiCameraGo = new GameObject("UICamera", typeof(Camera));
        uiCameraGo.transform.position = new Vector3(0, 0, -10);
        // The 2f makes the division a float division. At 720x1280 it gives 12.8 / 1.125, about
        // 11.38, so the view is about 22.76 units high, the same height as the scaled canvas.
        Camera uiCamera = uiCameraGo.GetComponent<Camera>();
        // Same view as the game camera once GameCamera has widened it: the help taps pieces through it.
        uiCamera.orthographicSize = ViewWidth / (2f * Screen.width / Screen.height);

        GameObject boardGo = new GameObject("Board");
        Board board = boardGo.AddComponent<Board>();
        board.nodeSize = 1.28f;
        board.itemDropPunchPosition = new TweenPunchStruct(0.3f, 5);
        board.itemDropPunchScale = new TweenPunchStruct(0.3f, 5);
        board.CollectingItemEaseType = DG.Tweening.Ease.InSine;
        board.easeCombineMove = DG.Tweening.Ease.OutQuad;
        board.uiCamera = uiCamera;

        GameObject canvas = Rect("Canvas", null);
        canvas.layer = LayerMask.NameToLayer("UI");
        canvas.transform.localScale = new Vector3(CanvasScale, CanvasScale, 1);
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(720, 1280);

        // Rect parents with worldPositionStays false, so panel positions are in canvas pixels. For
        // example, Top at y 580 lands about 580 × 0.01778, or 10.31 units, above the canvas
        // centre.
        board.topUI = BuildTop(canvas.transform);
        board.targetUI = BuildTarget(canvas.transform);
        board.bottomUI = BuildBottom(canvas.transform);
        board.popupTargetUI = BuildPopupTarget(canvas.transform);
        GameObject tipWord = Rect("TipWord", canvas.transform, typeof(UITipWord));
        Rect("Image", tipWord.transform, typeof(Image));
        board.tipWordUI = tipWord.GetComponent<UITipWord>();

        // CanvasFX and CanvasUI2 sit at the origin with the canvas's scale, so a local position
        // means the same world point on all three.
        GameObject canvasFX = Rect("CanvasFX", null);
        canvasFX.transform.localScale = canvas.transform.localScale;
        Rect("Panel", canvasFX.transform, typeof(Image)).SetActive(false);
        Rect("CanvasUI2", null).transform.localScale = canvas.transform.localScale;
        new GameObject("EventSystem", typeof(EventSystem));

        // Runs last, once the board and every canvas child above exist.
        PlayPanels.Build(boardGo, canvas.transform);
    }

    static UITop BuildTop(Transform canvas)
    {
        // Children are placed at canvas-pixel offsets from the bar. The Text, CanvasGroup and
        // Transform references go into UITop, while the pause button and the Time text are created
        // without being stored.
        GameObject top = Rect("Top", canvas, typeof(UITop));
        top.transform.localPosition = new Vector3(0, 580);
        Rect("ButtonPause", top.transform, typeof(Image), typeof(Button)).transform.localPosition = new Vector3(-300, 0);
        UITop ui = top.GetComponent<UITop>();
        ui.textLevel = Rect("Level", top.transform, typeof(Text)).GetComponent<Text>();
        ui.textLevel.transform.localPosition = new Vector3(-200, 0);
        GameObject moves = Rect("Moves", top.transform);
        moves.transform.localPosition = new Vector3(260, 0);
        ui.textMoves = Rect("Text", moves.transform, typeof(Text)).GetComponent<Text>();
        GameObject time = Rect("Time", top.transform);
        time.transform.localPosition = new Vector3(260, 0);
        Rect("Text", time.transform, typeof(Text));
        GameObject coin = Rect("Coin", top.transform, typeof(CanvasGroup));
        coin.transform.localPosition = new Vector3(160, -80);
        ui.coinCanvasGroup = coin.GetComponent<CanvasGroup>();
        // Alpha 0 hides the coin group and all its children until the alpha is raised.
        ui.coinCanvasGroup.alpha = 0;
        ui.coinUITransform = Rect("Image", coin.transform, typeof(Image)).transform;
        ui.textCoin = Rect("Text", coin.transform, typeof(Text)).GetComponent<Text>();
        return ui;
    }

    static UITarget BuildTarget(Transform canvas)
    {
        // UITarget gets no fields set here, and its two child containers start empty.
        GameObject target = Rect("Target", canvas, typeof(UITarget));
        target.transform.localPosition = new Vector3(0, 560);
        Rect("Container", target.transform);
        Rect("ItemContainer", target.transform);
        return target.GetComponent<UITarget>();
    }

    static UIBottom BuildBottom(Transform canvas)
    {
        GameObject bottom = Rect("Bottom", canvas, typeof(UIBottom));
        bottom.transform.localPosition = new Vector3(0, -570);
        GameObject content = Rect("Content", bottom.transform);
        Rect("ButtonPause", content.transform, typeof(Image), typeof(Button)).transform.localPosition = new Vector3(-300, 0);
        UIBottom ui = bottom.GetComponent<UIBottom>();
        GameObject magic = Rect("MagicTool", content.transform, typeof(Image));
        ui.imageMagicToolProgress = magic.GetComponent<Image>();
        // A Filled image draws only the fillAmount share of its sprite, so at 0 the progress shows
        // nothing until the amount grows toward 1.
        ui.imageMagicToolProgress.type = Image.Type.Filled;
        ui.imageMagicToolProgress.fillAmount = 0;
        // EffectCenter and EffectChargeHit are children of MagicTool, so they move with it.
        ui.effectCenter = Rect("EffectCenter", magic.transform);
        ui.effectChargeHit = Rect("EffectChargeHit", magic.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        return ui;
    }

    // The goal popup drops from StartPos to EndPos, then leaves towards OutPos; the goal icon it
    // clones per target is a template kept inactive beside it.
    static UIPopupTarget BuildPopupTarget(Transform canvas)
    {
        GameObject popup = Rect("PopupTarget", canvas, typeof(UIPopupTarget));
        UIPopupTarget ui = popup.GetComponent<UIPopupTarget>();
        ui.startPosTrans = Rect("StartPos", popup.transform).transform;
        ui.startPosTrans.localPosition = new Vector3(0, 900);
        ui.endPosTrans = Rect("EndPos", popup.transform).transform;
        ui.outPosTrans = Rect("OutPos", popup.transform).transform;
        ui.outPosTrans.localPosition = new Vector3(900, 0);
        ui.content = Rect("Content", popup.transform, typeof(Image));
        // Content starts at StartPos (0, 900), beyond the canvas top edge at 640. EndPos stays at
        // the popup's local origin, and OutPos at x 900 lies past the right edge at 360.
        ui.content.transform.localPosition = ui.startPosTrans.localPosition;
        ui.targetContainer = Rect("Container", ui.content.transform);
        ui.targetItemUIPrefab = Rect("TargetItem", popup.transform, typeof(Image));
        Rect("Text", ui.targetItemUIPrefab.transform, typeof(Text));
        // Both start inactive: the template so that it never shows itself, and the popup as a
        // whole.
        ui.targetItemUIPrefab.SetActive(false);
        popup.SetActive(false);
        return ui;
    }

    public static GameObject Rect(string name, Transform parent, params Type[] components)
    {
        // The RectTransform is added at creation, so the object never holds a plain Transform.
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.layer = LayerMask.NameToLayer("UI");
        if (parent != null)
        {
            // worldPositionStays false keeps the local position, rotation and scale as set, so the
            // child takes on the parent's scale. A null parent leaves the object at the scene
            // root.
            go.transform.SetParent(parent, false);
        }
        // Components are added in the order given. With none given, the object holds only its
        // RectTransform.
        foreach (Type t in components)
        {
            go.AddComponent(t);
        }
        return go;
    }
}
