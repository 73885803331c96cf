/*
 * Drives the level-select map through the harness: the group list, locking by saved progress, the
 * pages inside a group, swipes between groups and pages, level buttons opening the info panel, the
 * jump field, and how the map reopens on the last played level. Each test builds its own
 * GameHarness and disposes it, so its temporary save is deleted. Saved fields are set before the
 * map loads, or before a Restart, so the map starts from them; a few are changed mid-test and then
 * checked after later swipes, clicks or a scene reload.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelSelectTests
{
    /// <summary>
    /// Group is the image of the first group item, and Page1 is the first page of level buttons;
    /// Transform.Find by path takes the first child of each name.
    /// </summary>
    const string Group = "Canvas/LevelGroup/Content/LevelGroupItem(Clone)/ImageGroup";
    const string Page1 = "Canvas/SmallLevelGroup/Content/Page1";

    /// <summary>
    /// Looks below the Canvas by relative path, so the whole path need not be repeated.
    /// </summary>
    static Transform Content(GameHarness h, string path) => h.Find("Canvas").transform.Find(path);

    /// <summary>
    /// True only when the lock icon shows and the button is disabled, so an icon and a button that
    /// disagree count as unlocked.
    /// </summary>
    static bool Locked(Transform group) => group.Find("button_group_lock").gameObject.activeSelf && !group.Find("ImageGroup").GetComponent<Button>().interactable;

    static string Sprite(GameHarness h, string path) => h.Find(path).GetComponent<Image>().sprite.name;

    [Fact]
    public void Map_ListsTheGroups_OpensAGroupsPages_TurnsThem_AndOpensALevel()
    {
        using (GameHarness h = new GameHarness())
        {
            h.ToMap();
            Transform groups = Content(h, "LevelGroup/Content");
            Assert.Equal(7, groups.childCount);
            // Titles count 48 levels a group: the second group holds 49 to 96.
            Assert.Equal("Levels 49-96", groups.GetChild(1).Find("Level_Title_Text").GetComponent<Text>().text);
            Assert.Equal("animation", groups.GetChild(6).GetComponentInChildren<Spine.Unity.SkeletonAnimation>().AnimationName);
            Assert.False(Locked(groups.GetChild(0)));
            Assert.True(Locked(groups.GetChild(1)));
            // A fresh save starts with 500 coins; setting CoinCount changes the label with no
            // frame run in between.
            Assert.Equal("500", h.Find("Canvas/Top/Coin/Text").GetComponent<Text>().text);
            GameDataManager.Instance.CoinCount = 700;
            Assert.Equal("700", h.Find("Canvas/Top/Coin/Text").GetComponent<Text>().text);

            // Opening a group removes the group list and shows its pages.
            h.Run("click " + Group);
            Assert.Null(h.Find("Canvas/LevelGroup"));
            Transform page = h.Find(Page1).transform;
            // A page holds 16 buttons, so a group of 48 levels fills three pages; at the default
            // progress only level 1 is open.
            Assert.Equal(16, page.childCount);
            Assert.Equal("1", page.GetChild(0).Find("Text").GetComponent<Text>().text);
            Assert.False(page.GetChild(0).Find("ImageLock").gameObject.activeSelf);
            Assert.True(page.GetChild(1).Find("ImageLock").gameObject.activeSelf);

            // A drag 200 units left turns to the next page, and the wait lets it settle before the
            // checks.
            h.Run("drag " + Page1 + " -200 0", "wait 0.4");
            UISelectLevel map = h.Find<UISelectLevel>("Canvas");
            Assert.Equal(1, map.CurSmallGroupIndex);
            // The last argument is the number of decimal places compared, so x is checked to one
            // decimal.
            Assert.Equal(21 - 530, map.SmallLevelGroupContentLocalPosition.x, 1);
            Assert.Equal("dot_select", Sprite(h, "Canvas/SmallLevelGroup/Dots/Dot2"));
            h.Run("drag " + Page1 + " 200 0", "wait 0.4");
            Assert.Equal(0, map.CurSmallGroupIndex);

            // A locked level does nothing; an open one is loaded and its info panel opens.
            page.GetChild(1).GetComponent<Button>().onClick.Invoke();
            Assert.Null(UIManager.Instance.GetPanel(UIType.LevelInfo));
            h.Run("click " + Page1 + "/ButtonLevelItem(Clone)");
            Assert.NotNull(UIManager.Instance.GetPanel(UIType.LevelInfo));
            // Opening level 1 records it along with group 0 and page 0.
            Assert.Equal((1, 0, 0), (LevelLoader.Instance.level, GameDataManager.Instance.bigLevelGroupIndex, GameDataManager.Instance.smallLevelGroupIndex));

            // Escape closes the panel, then goes back to the groups, then to the splash.
            h.Run("key Escape");
            Assert.Null(UIManager.Instance.GetPanel(UIType.LevelInfo));
            Assert.NotNull(h.Find(Page1));
            h.Run("key Escape");
            Assert.NotNull(h.Find("Canvas/LevelGroup"));
            h.Run("click Canvas/Top/Coin/Button");
            Assert.NotNull(UIManager.Instance.GetPanel(UIType.Store));
            h.Run("click Canvas/Top/ButtonReturn");
            Assert.Equal("Splash", SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void JumpField_LoadsTheTypedLevelIntoPlay()
    {
        using (GameHarness h = new GameHarness())
        {
            h.ToMap();
            // Typing a number and pressing the field's button loads that level at once; the scene
            // only changes after the wait.
            h.Run("type Canvas/InputField 2", "click Canvas/InputField/Button");
            Assert.Equal(2, LevelLoader.Instance.level);
            h.Run("wait 1");
            Assert.Equal("Play", SceneManager.GetActiveScene().name);
        }
    }

    [Fact]
    public void GroupLock_FollowsTheSavedProgress_AndTheLastGroupIsPartlyFilled()
    {
        using (GameHarness h = new GameHarness())
        {
            // Progress is written to the save, and Restart starts the program anew from it; level
            // 60 falls in group 1 (49 to 96), so group 1 opens and group 2 stays locked.
            GameDataManager.Instance.LevelProgress = 60;
            h.Restart();
            h.ToMap();
            Transform groups = Content(h, "LevelGroup/Content");
            Assert.False(Locked(groups.GetChild(1)));
            Assert.True(Locked(groups.GetChild(2)));

            // Swipes stop at the last group, which is locked at this progress.
            for (int i = 0; i < 7; i++)
            {
                h.Run("drag " + Group + " -200 0", "wait 0.4");
            }
            UISelectLevel map = h.Find<UISelectLevel>("Canvas");
            Assert.Equal(6, map.CurLevelGroupIndex);
            Assert.True(Locked(groups.GetChild(6)));

            // Progress is raised without a restart; swiping away and back is what makes the last
            // group show as open.
            GameDataManager.Instance.LevelProgress = 300;
            h.Run("drag " + Group + " 200 0", "wait 0.4", "drag " + Group + " -200 0", "wait 0.4");
            Assert.False(Locked(groups.GetChild(6)));
            groups.GetChild(6).Find("ImageGroup").GetComponent<Button>().onClick.Invoke();
            Transform pages = Content(h, "SmallLevelGroup/Content");
            // With 300 levels, six groups take 6 * 48 = 288, leaving 12 for the last group, all on
            // its first page, and the other two pages empty.
            Assert.Equal((12, 0, 0), (pages.GetChild(0).childCount, pages.GetChild(1).childCount, pages.GetChild(2).childCount));
            Assert.Equal("300", pages.GetChild(0).GetChild(11).Find("Text").GetComponent<Text>().text);
            // No page past the last level.
            h.Run("drag " + Page1 + " -200 0", "wait 0.4");
            Assert.Equal(0, map.CurSmallGroupIndex);

            // With 33 levels the third page of the first group holds just the last one, and a swipe reaches it.
            GameDataManager.Instance.totalLevelNum = 33;
            SceneManager.LoadScene("LevelSelect");
            h.Run("wait 0.1", "click " + Group, "drag " + Page1 + " -200 0", "wait 0.4", "drag " + Page1 + " -200 0", "wait 0.4");
            Assert.Equal(2, h.Find<UISelectLevel>("Canvas").CurSmallGroupIndex);
            Assert.Equal("33", h.Text("Canvas/SmallLevelGroup/Content/Page3/ButtonLevelItem(Clone)/Text"));
        }
    }

    [Fact]
    public void Map_ReopensTheGroupAndPageOfTheLastPlayedLevel()
    {
        using (GameHarness h = new GameHarness())
        {
            // Level 70 lies in group 1 (49 to 96), 22 levels in, past the first page of 16, so it
            // is on page index 1.
            GameDataManager.Instance.LevelProgress = 70;
            GameDataManager.Instance.lastPlayedLevelNumber = 70;
            GameDataManager.Instance.bigLevelGroupIndex = 1;
            GameDataManager.Instance.smallLevelGroupIndex = 1;
            h.ToMap();
            UISelectLevel map = h.Find<UISelectLevel>("Canvas");
            Assert.Null(h.Find("Canvas/LevelGroup"));
            Assert.Equal((1, 1), (map.CurLevelGroupIndex, map.CurSmallGroupIndex));
            // Page1 is the first page of group 1, so its first button is 49, the group's first
            // level.
            Assert.Equal("49", h.Find(Page1).transform.GetChild(0).Find("Text").GetComponent<Text>().text);
            Assert.Equal(21 - 530, map.SmallLevelGroupContentLocalPosition.x, 1);
            Assert.Equal("dot_select", Sprite(h, "Canvas/SmallLevelGroup/Dots/Dot2"));

            // The restored buttons turn the page too; Return shows the groups on the same group.
            h.Run("drag " + Page1 + "/ButtonLevelItem(Clone) 200 0", "wait 0.4");
            Assert.Equal(0, map.CurSmallGroupIndex);
            h.Run("click Canvas/Top/ButtonReturn");
            // Return shows the group list scrolled to group 1, and the dots select the second one.
            Assert.Equal(-530, Content(h, "LevelGroup/Content").localPosition.x, 1);
            Assert.Equal("dot_select", Content(h, "LevelGroup/Dots").GetChild(1).GetComponent<Image>().sprite.name);
        }
    }
}
