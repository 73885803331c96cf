/*
 * Each builder makes a panel's named children first, adds the panel script last, then fills its
 * serialized fields; the names match the scripts' Find paths. Panel leaves popups inactive, so
 * their Awake waits until first shown and sees every field set here. The tutorial panel stays
 * active, so its Awake runs inside AddComponent and needs its children already in place.
 */
using UnityEngine;
using UnityEngine.UI;

// The panels that open from play, built into the Play scene and wired to the board: the boosters
// and their buy panel, pause, win, fail, out of moves and the tutorial, with the children each
// looks up and the Inspector fields nothing in code sets. The play builder calls it last, once the
// board's top and bottom bars exist.
public static class PlayPanels
{
    /// <summary>
    /// The board object must carry a Board whose topUI and bottomUI are already set, since their
    /// pauseUI is filled at the end.
    /// </summary>
    public static void Build(GameObject board, Transform canvas)
    {
        Board b = board.GetComponent<Board>();

        GameObject boosterGo = PlayScene.Rect("Booster", canvas);
        // The row sits 470 units below the canvas centre, with the hammer, bomb and same items at
        // x -200, 0 and 200.
        boosterGo.transform.localPosition = new Vector3(0, -470, 0);
        UIBoosterItem[] items =
        {
            BoosterItem("ItemHammer", boosterGo.transform, BoosterType.SingleDestroy, "Art/UI/booster_hammer", -200),
            BoosterItem("ItemBomb", boosterGo.transform, BoosterType.BombDestroy, "Art/UI/booster_bomb", 0),
            BoosterItem("ItemSame", boosterGo.transform, BoosterType.SameDestroy, "Art/UI/booster_same", 200),
        };
        Booster booster = boosterGo.AddComponent<Booster>();
        booster.boosterItems = items;

        b.newbieHelpUI = NewbieHelp(canvas);
        b.outofmoveUI = OutOfMove(canvas);
        b.failedUI = Failed(canvas);
        b.winUI = Win(canvas);
        booster.buyPropsUI = BuyProps(canvas, booster);
        b.pauseUI = Pause(canvas);
        // The board and both bars share this one pause panel.
        b.topUI.pauseUI = b.pauseUI;
        b.bottomUI.pauseUI = b.pauseUI;
    }

    /// <summary>
    /// Content holds the count Button with its Text, the booster and buy buttons, the icon and a
    /// hidden lock. The Effect particle object sits beside Content and is handed to the item along
    /// with its type.
    /// </summary>
    static UIBoosterItem BoosterItem(string name, Transform parent, BoosterType type, string sprite, float x)
    {
        GameObject go = PlayScene.Rect(name, parent);
        go.transform.localPosition = new Vector3(x, 0, 0);
        Transform content = PlayScene.Rect("Content", go.transform).transform;
        Button count = Btn("Button", content);
        Txt("Text", count.transform);
        Btn("ButtonBooster", content);
        Btn("ButtonBuy", content);
        Img("Image", content, sprite);
        Img("ImageLock", content, null).gameObject.SetActive(false);
        GameObject effect = PlayScene.Rect("Effect", go.transform);
        effect.AddComponent<ParticleSystem>();
        UIBoosterItem item = go.AddComponent<UIBoosterItem>();
        item.boosterType = type;
        item.effect = effect;
        return item;
    }

    /// <summary>
    /// Content gets a CanvasGroup and starts below the screen through Slide. The icon starts on the
    /// hammer, and all three booster sprites are passed as fields. ButtonCoin is a plain rect
    /// holding a Button and the coin Text.
    /// </summary>
    static UIBuyProps BuyProps(Transform canvas, Booster booster)
    {
        GameObject go = Panel("PanelBuyProps", canvas);
        Transform content = PlayScene.Rect("Content", go.transform).transform;
        content.gameObject.AddComponent<CanvasGroup>();
        Slide(go.transform);
        Btn("ButtonClose", content);
        Btn("ButtonBuy", content);
        Btn("ButtonFree", content);
        Transform coin = PlayScene.Rect("ButtonCoin", content).transform;
        Btn("Button", coin);
        Image image = Img("ImageBooster", content, "Art/UI/booster_hammer");
        Transform price = PlayScene.Rect("Price", content).transform;
        GameObject fx = PlayScene.Rect("FxBuy", content);
        UIBuyProps ui = go.AddComponent<UIBuyProps>();
        ui.fxBuy = fx.AddComponent<ParticleSystem>();
        ui.boosterUI = booster;
        ui.spriteSingleBooster = Sprite("Art/UI/booster_hammer");
        ui.spriteBombBooster = Sprite("Art/UI/booster_bomb");
        ui.spriteSameBooster = Sprite("Art/UI/booster_same");
        ui.imageBooster = image;
        ui.txtCoinCount = Txt("Text", coin);
        ui.textMagicPrice = Txt("Text", price);
        return ui;
    }

    /// <summary>
    /// Content gets an Animator with no controller set here. The music and sound buttons are on/off
    /// switches, and the ExPanel on the root has FadePanel on.
    /// </summary>
    static UIPause Pause(Transform canvas)
    {
        GameObject go = Panel("PanelPause", canvas);
        Transform content = PlayScene.Rect("Content", go.transform).transform;
        content.gameObject.AddComponent<Animator>();
        Slide(go.transform);
        Btn("ButtonClose", content);
        Btn("ButtonHome", content);
        Btn("ButtonRetry", content);
        Switch("ButtonMusicOn", content, "Textures/UI/music_on", "Textures/UI/music_off");
        Switch("ButtonSoundOn", content, "Textures/UI/sound_on", "Textures/UI/sound_off");
        go.AddComponent<ExPanel>().FadePanel = true;
        return go.AddComponent<UIPause>();
    }

    /// <summary>
    /// The quit and video buttons each carry an Animator. The sun-shine particles sit on the root
    /// beside Content, and the coin Text sits under Content/Coin.
    /// </summary>
    static UIWin Win(Transform canvas)
    {
        GameObject go = Panel("PanelWin", canvas);
        Transform content = PlayScene.Rect("Content", go.transform).transform;
        Transform coin = PlayScene.Rect("Coin", content).transform;
        Btn("ButtonQuit", content).gameObject.AddComponent<Animator>();
        Btn("ButtonWatchVideo", content).gameObject.AddComponent<Animator>();
        GameObject fx = PlayScene.Rect("FxSunShines", go.transform);
        UIWin ui = go.AddComponent<UIWin>();
        ui.fxSunShines = fx.AddComponent<ParticleSystem>();
        ui.coinText = Txt("Text", coin);
        return ui;
    }

    static UIFailed Failed(Transform canvas)
    {
        GameObject go = Panel("PanelFailed", canvas);
        Transform content = PlayScene.Rect("Content", go.transform).transform;
        Btn("ButtonQuit", content);
        return go.AddComponent<UIFailed>();
    }

    /// <summary>
    /// WordNoMore gets no sprite here, since UIOutOfMove.SetWord loads one, and ButtonBuy holds the
    /// price Text.
    /// </summary>
    static UIOutOfMove OutOfMove(Transform canvas)
    {
        GameObject go = Panel("PanelOutOfMove", canvas);
        Transform content = PlayScene.Rect("Content", go.transform).transform;
        Img("WordNoMore", content, null);
        Btn("ButtonClose", content);
        Txt("Text", Btn("ButtonBuy", content).transform);
        Btn("ButtonVideo", content);
        return go.AddComponent<UIOutOfMove>();
    }

    // Stays active: the board, the boosters and the items find it by type.
    static UINewbieHelp NewbieHelp(Transform canvas)
    {
        // Made with Rect rather than Panel, so it has no backdrop Image and is not hidden.
        GameObject go = PlayScene.Rect("PanelNewbieHelp", canvas);
        Transform content = PlayScene.Rect("Content", go.transform).transform;
        Img("Mask", content, null).color = new Color(0, 0, 0, 0.6f);
        Img("ImageHelp", content, null);
        Img("Hand", content, null);
        return go.AddComponent<UINewbieHelp>();
    }

    // A popup, hidden until shown: a full-screen backdrop Image at the root.
    static GameObject Panel(string name, Transform canvas)
    {
        // The 720 by 1280 backdrop starts fully transparent; UIOutOfMove.Show, for one, fades it
        // to 0.75 alpha.
        GameObject go = PlayScene.Rect(name, canvas);
        go.SetActive(false);
        ((RectTransform)go.transform).sizeDelta = new Vector2(720, 1280);
        go.AddComponent<Image>().color = new Color(0, 0, 0, 0);
        return go;
    }

    // Where a sliding panel's content comes from (below the screen) and where it stops.
    static void Slide(Transform panel)
    {
        // StartPos and Content both sit 1400 units below, while EndPos stays at the panel's
        // origin.
        PlayScene.Rect("StartPos", panel).transform.localPosition = new Vector3(0, -1400, 0);
        PlayScene.Rect("EndPos", panel);
        panel.Find("Content").localPosition = new Vector3(0, -1400, 0);
    }

    // A switch that shows its off sprite from the saved state (EXButton).
    static void Switch(string name, Transform parent, string on, string off)
    {
        // Each state uses one sprite for both normal and pressed, so a press shows no change; the
        // Image starts on the on sprite.
        Button button = Btn(name, parent);
        button.GetComponent<Image>().sprite = Sprite(on);
        EXButton ex = button.gameObject.AddComponent<EXButton>();
        ex.OnSpriteSwap = new EXSpriteSwap { NormalSprite = Sprite(on), PressedSprite = Sprite(on) };
        ex.OffSpriteSwap = new EXSpriteSwap { NormalSprite = Sprite(off), PressedSprite = Sprite(off) };
    }

    static Image Img(string name, Transform parent, string sprite)
    {
        Image image = PlayScene.Rect(name, parent).AddComponent<Image>();
        image.sprite = sprite == null ? null : Sprite(sprite);
        return image;
    }

    static Button Btn(string name, Transform parent)
    {
        // Every button sits on its own Image, which has no sprite unless set later, as Switch
        // does.
        return Img(name, parent, null).gameObject.AddComponent<Button>();
    }

    static Text Txt(string name, Transform parent)
    {
        return PlayScene.Rect(name, parent).AddComponent<Text>();
    }

    static Sprite Sprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }
}
