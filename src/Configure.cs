/*
 * Holds string constants for asset paths, effects, sounds, scene names and plain keys, plus static
 * lookup tables that map ItemType values to paths and skin names. Most numbered asset families
 * follow one pattern: a prefix constant plus a digit gives the same string as a separate
 * per-variant constant, so a path can be built either way and both forms must change together. The
 * dictionaries and lists are static and are filled once, when the type's static members are first
 * used. GetSpineSymbolSkinName reads one of those tables and falls back to a fixed name. The class
 * keeps no instance state, so every member is read through the type name.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Although it derives from MonoBehaviour, it declares only const and static members, so adding it
/// to a GameObject adds no per-object state.
/// </summary>
public class Configure:MonoBehaviour
{
    

   
    //UI
    public const string NoneTilePrefabPath = "Prefabs/PlayScene/TileLayer/NoneTile";
    public const string LightTilePrefabPath = "Prefabs/PlayScene/TileLayer/LightTile";
    public const string DarkTilePrefabPath = "Prefabs/PlayScene/TileLayer/DarkTile";

    public const string NodePrefabPath = "Prefabs/PlayScene/Node";

    public const string NodeBlurMaskPrefabPath = "Prefabs/PlayScene/NodeBlurMask";

    //board
    public const string TileBoardTop = "Prefabs/PlayScene/TileLayer/Top/";
    public const string TileBoardBottom = "Prefabs/PlayScene/TileLayer/Bottom/";
    public const string TileBoardRight = "Prefabs/PlayScene/TileLayer/Right/";
    public const string TileBoardLeft = "Prefabs/PlayScene/TileLayer/left/";
    public const string Mask = "Prefabs/PlayScene/Mask";
    /// <summary>
    /// TileBar is the parent folder of the tile prefabs and of the four edge folders above; like
    /// those edge paths, it ends in a slash so that a file name can be appended directly.
    /// </summary>
    public const string TileBar = "Prefabs/PlayScene/TileLayer/";
    
    //Cookie
    //collectable
    public const string CookieSpritePrefix = "Textures/symbol/f";
    /// <summary>
    /// cookiePrefix plus an index from 0 to 5 gives Cookie1 to Cookie6, with the digit one below
    /// the number in the name: cookiePrefix + 2 equals Cookie3. That digit is also the index of the
    /// same-numbered type in cookieTypeList.
    /// </summary>
    public const string cookiePrefix = "Prefabs/Cookies/f";
    
    public const string Cookie1 = "Prefabs/Cookies/f0";
    public const string Cookie2 = "Prefabs/Cookies/f1";
    public const string Cookie3 = "Prefabs/Cookies/f2";
    public const string Cookie4 = "Prefabs/Cookies/f3";
    public const string Cookie5 = "Prefabs/Cookies/f4";
    public const string Cookie6 = "Prefabs/Cookies/f5";


    public const string StoneSpritePrefix="Textures/symbol/stone";
   
    //movable
    public const string MoveStaticStonePrefabPrefix = "Prefabs/Items/move_static_stone";
    /// <summary>
    /// Both target constants point into Prefabs/Items, beside the item prefabs, even though their
    /// names mention a sprite.
    /// </summary>
    public const string TargetSpriteMoveStaticStone = "Prefabs/Items/move_static_stone_target_sprite";
    public const string TargetSpriteHardStone= "Prefabs/Items/hard_stone_target_sprite";

    /// <summary>
    /// Stone paths are numbered from 1 in both the constant name and the file name, unlike cookie,
    /// egg and butterfly prefabs, which start at 0.
    /// </summary>
    public const string Stone1="Prefabs/Items/stone1";
    public const string Stone2="Prefabs/Items/stone2";
    public const string Stone3="Prefabs/Items/stone3";
    public const string Stone4="Prefabs/Items/stone4";
    public const string Stone5="Prefabs/Items/stone5";
    public const string StoneOil="Prefabs/Items/stone_oil";

    /// <summary>
    /// The prefix already ends in the digit 1, so appending 2 or 3 gives the f12 and f13 file names
    /// that Cat1 and Cat2 use in another folder.
    /// </summary>
    public const string CatSpritePrefix = "Textures/symbol/f1";
    public const string Cat1 = "Prefabs/Items/f12";
    public const string Cat2 = "Prefabs/Items/f13";

    
    
    
    public const string TargetBombSprite = "Textures/symbol/target_bomb";
    /// <summary>
    /// Only the first coconut layer has a sprite constant; it shares the move_stone1 file name with
    /// Coconut1 but sits under Textures rather than Prefabs.
    /// </summary>
    public const string Coconut1Sprite="Textures/symbol/move_stone1";
    public const string Coconut1="Prefabs/Items/move_stone1";
    public const string Coconut2="Prefabs/Items/move_stone2";
    public const string Coconut3="Prefabs/Items/move_stone3";
    public const string Coconut4="Prefabs/Items/move_stone4";
    public const string Coconut5="Prefabs/Items/move_stone5";
    
    public const string Jelly1="Prefabs/JellyBear/jelly1";
    public const string Jelly2="Prefabs/JellyBear/jelly2";
    public const string JellyBear="Prefabs/JellyBear/jellybear";
    public const string Lock1="Prefabs/Items/lock1";
    public const string Lock2="Prefabs/Items/lock2";
    
    /// <summary>
    /// Oil1Sprite is a texture path, while Oil1 and Oil2 are prefab paths with capitalised file
    /// names.
    /// </summary>
    public const string Oil1Sprite="Textures/symbol/oil1";
    public const string Oil1="Prefabs/Items/Oil1";
    public const string Oil2="Prefabs/Items/Oil2";
    public const string MovableOilPrefabPrefix="Prefabs/Items/moveoil";
   

    /// <summary>
    /// Chocolate1 and Chocolate2 are texture paths, but Chocolate3 to Chocolate6 are prefab paths
    /// that put an underscore before the digit, so the numbered series does not share one folder or
    /// one naming pattern.
    /// </summary>
    public const string Chocolate1="Textures/symbol/chocolate1";
    public const string Chocolate2="Textures/symbol/chocolate2";
    public const string Chocolate3="Prefabs/Items/chocolate_3";
    public const string Chocolate4="Prefabs/Items/chocolate_4";
    public const string Chocolate5="Prefabs/Items/chocolate_5";
    public const string Chocolate6="Prefabs/Items/chocolate_6";

    /// <summary>
    /// Shares its file name with the rainbow prefab and with the skin name that CookieRainbow maps
    /// to.
    /// </summary>
    public const string SpriteSame="Textures/symbol/same";




    
    /// <summary>
    /// TypeResourcePathDict builds column-breaker sprite paths from this prefix plus 0 to 5. The
    /// prefab constants below use the same col0 to col5 names under Prefabs/Cookies.
    /// </summary>
    public const string CookieColumnBreakerPrefix = "Textures/symbol/col";
    /// <summary>
    /// These const names are lower case, and the accessor methods further down have the same names
    /// in PascalCase. C# is case sensitive, so cookie1ColumnBreaker and Cookie1ColumnBreaker() are
    /// separate members.
    /// </summary>
    public const  string cookie1ColumnBreaker="Prefabs/Cookies/col0";
    public const  string cookie2ColumnBreaker="Prefabs/Cookies/col1";
    public const  string cookie3ColumnBreaker="Prefabs/Cookies/col2";
    public const  string cookie4ColumnBreaker="Prefabs/Cookies/col3";
    public const  string cookie5ColumnBreaker="Prefabs/Cookies/col4";
    public const  string cookie6ColumnBreaker="Prefabs/Cookies/col5";
    
    public const string CookieRowBreakerPrefix = "Textures/symbol/row";
    public  const  string cookie1RowBreaker="Prefabs/Cookies/row0";
    public  const  string cookie2RowBreaker="Prefabs/Cookies/row1";
    public  const  string cookie3RowBreaker="Prefabs/Cookies/row2";
    public  const  string cookie4RowBreaker="Prefabs/Cookies/row3";
    public  const  string cookie5RowBreaker="Prefabs/Cookies/row4";
    public  const  string cookie6RowBreaker="Prefabs/Cookies/row5";

    public const string CookieBombBreakerPrefix = "Textures/symbol/bomb";
    /// <summary>
    /// Unlike its siblings, this constant starts with a capital letter, so no accessor method with
    /// the same name can be declared in this class.
    /// </summary>
    public  const string Cookie1BombBreaker="Prefabs/Cookies/bomb0";
    public  const  string cookie2BombBreaker="Prefabs/Cookies/bomb1";
    public  const  string cookie3BombBreaker="Prefabs/Cookies/bomb2";
    public  const  string cookie4BombBreaker="Prefabs/Cookies/bomb3";
    public  const  string cookie5BombBreaker="Prefabs/Cookies/bomb4";
    public  const  string cookie6BombBreaker="Prefabs/Cookies/bomb5";


    public  const  string rainbow="Prefabs/Cookies/same";
    public const string monster="Prefabs/Items/CW_mmc";
    public const string AnimMonster= "Prefabs/Items/monsterItem";


    //Butterfly
    public const string butterflyPrefix="Prefabs/Items/fish";
    /// <summary>
    /// Sprite paths use digits 1 to 6 (see TypeResourcePathDict), while prefab paths use
    /// butterflyPrefix with 0 to 5. For example, Butterfly4 has sprite fish4 but prefab fish3.
    /// </summary>
    public const string ButterflySpritePrefix = "Textures/symbol/fish";
    /// <summary>
    /// Holds 19 entries: the 18 row, column and bomb breakers plus the rainbow. Each value is the
    /// file name of the matching prefab constant; for example, Cookie3ColumnBreaker maps to col2,
    /// just as cookie3ColumnBreaker ends in col2. Only GetSpineSymbolSkinName reads it.
    /// </summary>
    private static Dictionary<ItemType, string> dictSpineSymbolSkinName = new Dictionary<ItemType, string>
    {
        {ItemType.CookieRainbow, "same"},
        {ItemType.Cookie1RowBreaker,"row0"},
        {ItemType.Cookie2RowBreaker,"row1"},
        {ItemType.Cookie3RowBreaker,"row2"},
        {ItemType.Cookie4RowBreaker,"row3"},
        {ItemType.Cookie5RowBreaker,"row4"},
        {ItemType.Cookie6RowBreaker,"row5"},
        {ItemType.Cookie1ColumnBreaker,"col0"},
        {ItemType.Cookie2ColumnBreaker,"col1"},
        {ItemType.Cookie3ColumnBreaker,"col2"},
        {ItemType.Cookie4ColumnBreaker,"col3"},
        {ItemType.Cookie5ColumnBreaker,"col4"},
        {ItemType.Cookie6ColumnBreaker,"col5"},
        {ItemType.Cookie1BombBreaker, "bomb0"},
        {ItemType.Cookie2BombBreaker, "bomb1"},
        {ItemType.Cookie3BombBreaker, "bomb2"},
        {ItemType.Cookie4BombBreaker, "bomb3"},
        {ItemType.Cookie5BombBreaker, "bomb4"},
        {ItemType.Cookie6BombBreaker, "bomb5"},

        
    };
    public const string butterfly1="Prefabs/Items/fish0";
    public const  string butterfly2="Prefabs/Items/fish1";
    public const  string butterfly3="Prefabs/Items/fish2";
    public const  string butterfly4="Prefabs/Items/fish3";
    public const  string butterfly5="Prefabs/Items/fish4";
    public const  string butterfly6="Prefabs/Items/fish5";
    /// <summary>
    /// Looks up the skin name for a type, falling back to default. For example, Cookie2BombBreaker
    /// gives bomb1, while Cookie1, Butterfly1 or any other unlisted type gives default. Every
    /// mapped value is a non-null literal, so the result is never null.
    /// </summary>
    public  static string GetSpineSymbolSkinName(ItemType itemType)
    {
        string name = "default";
        // Checking the key first means an unmapped type falls through to the fallback instead of
        // throwing KeyNotFoundException from the indexer.
        if (dictSpineSymbolSkinName.ContainsKey(itemType))
        {
            return dictSpineSymbolSkinName[itemType]; 
        }
        return name;
    }

    
    //Egg
    public const string eggPrefix="Prefabs/Items/egg";
    /// <summary>
    /// Egg prefab N is eggPrefix plus N-1; for example, egg6 equals eggPrefix + 5.
    /// </summary>
    public const string egg1="Prefabs/Items/egg0";
    public const string egg2="Prefabs/Items/egg1";
    public const string egg3="Prefabs/Items/egg2";
    public const string egg4="Prefabs/Items/egg3";
    public const string egg5="Prefabs/Items/egg4";
    public const string egg6="Prefabs/Items/egg5";
    
    //TimeBomb
    public const string timebombPrefix="Prefabs/Items/timer_bomb";
    public const string timebombNumberPrefix="Textures/symbol/num";

   
    /// <summary>
    /// typePrefixDict stores this bare prefix for Chocolate, but TypeResourcePathDict appends 1, so
    /// the two tables return different strings for ItemType.Chocolate.
    /// </summary>
    public const string chocolatePrefix="Textures/symbol/chocolate";
    


    public const string verticalBar="Prefabs/PlayScene/map_bar_d0";
    public const string horizontalBar="Prefabs/PlayScene/map_bar_d1";
    
    /// <summary>
    /// Differs from Chocolate1 only in letter case, yet it names a prefab rather than a texture, so
    /// the exact casing decides which asset is meant.
    /// </summary>
    public const string chocolate1="Prefabs/Items/chocolate1";
    public const string basketFrame="Sprites/basket_frame";
    public const  string factoryPrefix="Sprites/basket";


   
    /// <summary>
    /// Maps 25 item types to texture paths: 18 breakers with digits 0 to 5, Chocolate with 1, and
    /// the butterflies with 1 to 6. For example, Cookie5RowBreaker gives Textures/symbol/row4 and
    /// Butterfly5 gives Textures/symbol/fish5. Plain cookies are not in it. The initializer calls
    /// Add, so a duplicate key throws while the type initializes, and Configure's static members
    /// then fail with TypeInitializationException.
    /// </summary>
    public static Dictionary<ItemType, string> TypeResourcePathDict = new Dictionary<ItemType, string>
    {
        {ItemType.Cookie1BombBreaker,CookieBombBreakerPrefix+0},
        {ItemType.Cookie2BombBreaker,CookieBombBreakerPrefix+1},
        {ItemType.Cookie3BombBreaker,CookieBombBreakerPrefix+2},
        {ItemType.Cookie4BombBreaker,CookieBombBreakerPrefix+3},
        {ItemType.Cookie5BombBreaker,CookieBombBreakerPrefix+4},
        {ItemType.Cookie6BombBreaker,CookieBombBreakerPrefix+5},
        {ItemType.Cookie1RowBreaker,CookieRowBreakerPrefix+0},
        {ItemType.Cookie1ColumnBreaker,CookieColumnBreakerPrefix+0},
        {ItemType.Cookie2RowBreaker,CookieRowBreakerPrefix+1},
        {ItemType.Cookie2ColumnBreaker,CookieColumnBreakerPrefix+1},
        {ItemType.Cookie3RowBreaker,CookieRowBreakerPrefix+2},
        {ItemType.Cookie3ColumnBreaker,CookieColumnBreakerPrefix+2},
        {ItemType.Cookie4RowBreaker,CookieRowBreakerPrefix+3},
        {ItemType.Cookie4ColumnBreaker,CookieColumnBreakerPrefix+3},
        {ItemType.Cookie5RowBreaker,CookieRowBreakerPrefix+4},
        {ItemType.Cookie5ColumnBreaker,CookieColumnBreakerPrefix+4},
        {ItemType.Cookie6RowBreaker,CookieRowBreakerPrefix+5},
        {ItemType.Cookie6ColumnBreaker,CookieColumnBreakerPrefix+5},
        {ItemType.Chocolate,chocolatePrefix+1},
        {ItemType.Butterfly1,ButterflySpritePrefix+1},
        {ItemType.Butterfly2,ButterflySpritePrefix+2},
        {ItemType.Butterfly3,ButterflySpritePrefix+3},
        {ItemType.Butterfly4,ButterflySpritePrefix+4},
        {ItemType.Butterfly5,ButterflySpritePrefix+5},
        {ItemType.Butterfly6,ButterflySpritePrefix+6},

    };

    /// <summary>
    /// Mixes three kinds of value. Timebomb, Chocolate and the butterflies get bare prefixes that
    /// need a digit appended; HardStone gets a full sprite path; each breaker gets the same
    /// complete path as in TypeResourcePathDict. All six butterflies share one value, so the value
    /// alone cannot tell them apart. HardStone is declared further down, but as a const its value
    /// is fixed at compile time, so declaration order does not matter.
    /// </summary>
    public static Dictionary<ItemType, string> typePrefixDict = new Dictionary<ItemType, string>
    {
        {ItemType.Timebomb,timebombPrefix},
        {ItemType.Chocolate,chocolatePrefix},
        {ItemType.HardStone,HardStone},
        {ItemType.Butterfly1,butterflyPrefix},
        {ItemType.Butterfly2,butterflyPrefix},
        {ItemType.Butterfly3,butterflyPrefix},
        {ItemType.Butterfly4,butterflyPrefix},
        {ItemType.Butterfly5,butterflyPrefix},
        {ItemType.Butterfly6,butterflyPrefix},
        {ItemType.Cookie1BombBreaker,CookieBombBreakerPrefix+0},
        {ItemType.Cookie2BombBreaker,CookieBombBreakerPrefix+1},
        {ItemType.Cookie3BombBreaker,CookieBombBreakerPrefix+2},
        {ItemType.Cookie4BombBreaker,CookieBombBreakerPrefix+3},
        {ItemType.Cookie5BombBreaker,CookieBombBreakerPrefix+4},
        {ItemType.Cookie6BombBreaker,CookieBombBreakerPrefix+5},
        {ItemType.Cookie1RowBreaker,CookieRowBreakerPrefix+0},
        {ItemType.Cookie1ColumnBreaker,CookieColumnBreakerPrefix+0},
        {ItemType.Cookie2RowBreaker,CookieRowBreakerPrefix+1},
        {ItemType.Cookie2ColumnBreaker,CookieColumnBreakerPrefix+1},
        {ItemType.Cookie3RowBreaker,CookieRowBreakerPrefix+2},
        {ItemType.Cookie3ColumnBreaker,CookieColumnBreakerPrefix+2},
        {ItemType.Cookie4RowBreaker,CookieRowBreakerPrefix+3},
        {ItemType.Cookie4ColumnBreaker,CookieColumnBreakerPrefix+3},
        {ItemType.Cookie5RowBreaker,CookieRowBreakerPrefix+4},
        {ItemType.Cookie5ColumnBreaker,CookieColumnBreakerPrefix+4},
        {ItemType.Cookie6RowBreaker,CookieRowBreakerPrefix+5},
        {ItemType.Cookie6ColumnBreaker,CookieColumnBreakerPrefix+5},
    };

    /// <summary>
    /// Holds 13 entries. radio_color_N maps to cookie N+1; for example, radio_color_4 maps to
    /// Cookie5, the same offset the path digits use. radio_tool_3 maps to ItemType.None, so a
    /// lookup on it succeeds but yields no item. Keys not listed, such as radio_tool_5, have no
    /// entry, and the indexer would throw for them.
    /// </summary>
    public static Dictionary<string, ItemType> ratioConfigItemTypeDict = new Dictionary<string, ItemType>
    {
        {"radio_color_0", ItemType.Cookie1},{"radio_move_stone_1",ItemType.Coconut1Layer},{"radio_fruit_12", ItemType.Cat1 },
        {"radio_color_1", ItemType.Cookie2},
        {"radio_tool_1", ItemType.Cookie1RowBreaker},{"radio_fruit_13", ItemType.Cat2 },
        {"radio_color_2", ItemType.Cookie3},
        {"radio_tool_11", ItemType.EggRandom},
        {"radio_color_3", ItemType.Cookie4},
        {"radio_tool_2",ItemType.Cookie1ColumnBreaker},
        {"radio_tool_3", ItemType.None},
        {"radio_color_4", ItemType.Cookie5},
        {"radio_tool_4", ItemType.Cookie3BombBreaker},
        {"radio_color_5", ItemType.Cookie6}
    };
    
   

    
    /// <summary>
    /// From here down to CookieRainbow, each method returns its constant unchanged, so callers get
    /// the same string as they would by reading the constant directly.
    /// </summary>
    public  static string Cookie1ColumnBreaker()
    {
        return cookie1ColumnBreaker;
    }

    public  static string Cookie1RowBreaker()
    {
        return cookie1RowBreaker;
    }

    public  static string Cookie2BombBreaker()
    {
        return cookie2BombBreaker;
    }

    public   static string Cookie2ColumnBreaker()
    {
        return cookie2ColumnBreaker;
    }

    public  static  string Cookie2RowBreaker()
    {
        return cookie2RowBreaker;
    }

    public   static string Cookie3ColumnBreaker()
    {
        return cookie3ColumnBreaker;
    }
    public   static string Cookie3RowBreaker()
    {
        return cookie3RowBreaker;
    }
    public   static string Cookie4ColumnBreaker()
    {
        return cookie4ColumnBreaker;
    }
    public   static string Cookie4RowBreaker()
    {
        return cookie4RowBreaker;
    }

    public   static string Cookie5ColumnBreaker()
    {
        return cookie5ColumnBreaker;
    }
    public   static string Cookie5RowBreaker()
    {
        return cookie5RowBreaker;
    }
    public   static string Cookie6BombBreaker()
    {
        return cookie6BombBreaker;
    }

    public   static string Cookie6ColumnBreaker()
    {
        return cookie6ColumnBreaker;
    }

    public   static string Cookie6RowBreaker()
    {
        return cookie6RowBreaker;
    }
    /// <summary>
    /// Returns the rainbow prefab path, not the SpriteSame texture.
    /// </summary>
    public  static  string CookieRainbow()
    {
        return rainbow;
    }
    
    
    /// <summary>
    /// Index i holds Cookie(i+1), which lines up with radio_color_i and with the digit in
    /// cookiePrefix paths: index 2 is Cookie3, radio_color_2 and f2. The list is public and
    /// mutable, so an Add or Remove is seen by every reader for the rest of the run.
    /// </summary>
    public static List<ItemType> cookieTypeList = new List<ItemType>()
    {
        ItemType.Cookie1, ItemType.Cookie2,ItemType.Cookie3,ItemType.Cookie4,ItemType.Cookie5,ItemType.Cookie6
    };
    
    /// <summary>
    /// Index i holds Butterfly(i+1), whose prefab is butterflyPrefix + i and whose sprite is
    /// ButterflySpritePrefix + (i+1).
    /// </summary>
    public static List<ItemType> butterflyTypeList = new List<ItemType>()
    {
        ItemType.Butterfly1,ItemType.Butterfly2,ItemType.Butterfly3,ItemType.Butterfly4,ItemType.Butterfly5,ItemType.Butterfly6
    };

    //config
    public const string PrefabsPath="Prefabs/";
    #region  target fly
    public const string FireflyPrefab="Prefabs/Items/target_firefly";
    public const string FireflyBoxPrefab="Prefabs/Items/symbol_firfly_box";
    public const string FootclothPrefab = "Prefabs/Items/footcloth";
    #endregion
    #region Target
    /// <summary>
    /// The three target prefabs below write this folder out in full instead of building on
    /// TargetPath, so changing TargetPath does not move them.
    /// </summary>
    public const string TargetPath="Prefabs/Target/";
    public const string TargetBombPrefab="Prefabs/Target/target_bomb";
    public const string TargetLinePrefab="Prefabs/Target/target_Line";
    public const string TargetSamePrefab = "Prefabs/Target/target_same";
    #endregion

    /// <summary>
    /// Many texture constants above spell this folder out literally instead of referencing it, so
    /// editing SpritePath changes none of them.
    /// </summary>
    public const string SpritePath="Textures/symbol/";

    public const string CakeLeftBottom = "Textures/symbol/cake_left_bottom";
    public const string CakeLeftTop = "Textures/symbol/cake_left_top";
    public const string CakeRightBottom ="Textures/symbol/cake_right_bottom";
    public const string CakeRightTop = "Textures/symbol/cake_right_top";

    /// <summary>
    /// This path sits under Sprites rather than Textures/symbol, and it is also the value for
    /// ItemType.HardStone in typePrefixDict.
    /// </summary>
    public const string HardStone="Sprites/hardstone";
    public const string MovableOil="Textures/symbol/moveoil";
    public const string Footcloth="Textures/symbol/footcloth";
    
    public const string MapRoadAngle="Textures/map/map_road_angle";
    public const string MapRoadBar="Textures/map/map_road_bar";
    /// <summary>
    /// Outside code sees only the combined constants. A const built from consts is itself a
    /// compile-time constant, so the concatenation costs nothing at run time.
    /// </summary>
    private const string WordPath = "Textures/word/";
    public const string WordMissionComplete = WordPath+ "word_complete";
    public const string WordReadyGo = WordPath+ "word_readygo";
    public const string WordNoMoreMatches = WordPath+ "word_no_more_matches";
    public const string WordAmazing = WordPath+ "word_amaze";
    public const string WordExcited = WordPath+ "word_excited";
    public const string WordIncredible = WordPath+ "word_incredible";
    public const string WordNoMoreMove = WordPath+ "word_no_more_move";
    public const string WordNoMoreTime = WordPath+ "word_no_more_time";
    /// <summary>
    /// Holds the same string as WordNoMoreMatches, so both names refer to one asset.
    /// </summary>
    public const string WordNoMatches = WordPath+ "word_no_more_matches";
    public const string WordNoMatchesShuffling = WordPath+ "word_shuffing";

    public const string map_exit = "Textures/map/map_exit";
    
    #region Effect
    /// <summary>
    /// FXPath and EffectPath hold the same folder string. FX_Explosion_HardStonePrefix and
    /// FX_Explosion_CakePrefix use neither; they start at FX/ instead.
    /// </summary>
    public const string FXPath = "Effects/Common/";
    public const string HDFXPath = "Effects/hd/";
    public const string FX_Explosion_ChocolatePrefix = FXPath+"effect_xiaochu_chocolate";
    public const string FX_Explosion_LockPrefix = FXPath+"effect_xiaochu_lock1";
    public const string FX_Explosion_JellyPrefix = FXPath+"effect_xiaochu_jelly";
    public const string FX_Explosion_HardStonePrefix = "FX/FXExplosionHardStone";
    public const string FX_Explosion_CakePrefix = "FX/FXExplosionCake";
    public const string FX_Explosion_MoveStonePrefix = FXPath+"effect_xiaochu_move_stone";
    public const string FX_Explosion_StonePrefix = FXPath+"effect_xiaochu_stone";

    /// <summary>
    /// Resolves to the same string as FX_Explosion_MoveOilPrefix.
    /// </summary>
    public const string FX_Explosion_OilePrefix = FXPath+"effect_xiaochu_move_oil";
    
    public const string FX_Explosion_StoneOil = FXPath+"effect_xiaochu_stone_oil";
    public const string FX_Explosion_MoveOilPrefix = FXPath+"effect_xiaochu_move_oil";
    public const string FX_Explosion_Stone1 = FXPath+"effect_xiaochu_stone1";
    

    
    public const string FX_Sphere_02 = "FX/Sphere_02";
    public const string FX_Star_Burst_03 = "FX/Star_Burst_03";
    public const string CFX_Firework_Trails_Gravity = "FX/CFX_Firework_Trails_Gravity";
    public const string CFX_Firework_Blue = "FX/CFX_Firework_Blue";

    
    
    
    
    private const string EffectPath = "Effects/Common/";
    public const string effect_xiaochu_f = EffectPath+"effect_xiaochu_f";
    public const string effect_bomb_explode = EffectPath+"effect_bomb_explode";
    /// <summary>
    /// Points to effect_bomb_explode_new; the 9 appears only in the constant's name, not in the
    /// file name.
    /// </summary>
    public const string effect_bomb_explode9 = EffectPath+"effect_bomb_explode_new";
    
    public const string effect_symbol_box=EffectPath+"effect_symbol_box";
    public const string effect_shuxiao1 = EffectPath+ "effect_shuxiao_jianhua1";
    public const string effect_hengxiao1 = EffectPath+ "effect_hengxiao_jianhua1";
    public const string effect_same_daiji = EffectPath+ "effect_same_daiji";
    public const string effect_same_fly = EffectPath+ "effect_same_fly1";
    public const string effect_same_shouji = EffectPath+ "effect_same_shouji";
    public const string effect_same_shouji_normal = EffectPath+ "effect_same_shouji_normal";
    public const string effect_same_fashe = EffectPath+ "effect_same_fashe";
    public const string effect_same_fly_end = EffectPath+ "effect_same_fly_end";
    public const string effect_collect = EffectPath+ "effect_collect";
    public const string effect_shoujiwu = EffectPath+ "effect_shoujiwu";
    public const string effect_same_two1 = EffectPath+ "effect_same_two1";
    public const string effect_same_two2 = EffectPath+ "effect_same_two2";
    /// <summary>
    /// Written out in full, but it equals effect_bomb_explode. Only that constant follows
    /// EffectPath if the folder changes.
    /// </summary>
    public const string effect_magic_bomb = "Effects/Common/effect_bomb_explode";
    public const string effect_chuizi_daji = EffectPath+"effect_chuizi_daji";
    public const string effect_shijianboom = EffectPath+"effect_shijianboom";
    public const string effect_chuansongmen = EffectPath+"effect_chuansongmen";
    public const string effect_chuansongmen1 = EffectPath+"effect_chuansongmen1";
    public const string effect_score_middle = EffectPath+"effect_score_middle";
    public const string effect_hengxiao_daiji = EffectPath+"effect_hengxiao_daiji";
    public const string effect_egg_f = EffectPath+"effect_egg_f";
    public const string effect_same_tow = EffectPath+"effect_same_tow";
    
    public const string effect_xiaochu_hengshuxiao_top = EffectPath+"effect_xiaochu_hengshuxiao_top";
    public const string effect_xiaochu_same_tow1 = EffectPath+"effect_xiaochu_same_tow1";
    
    /// <summary>
    /// Despite the FX_ prefix on its name, it is built from EffectPath, not from the FX/ folder.
    /// </summary>
    public const string FX_Rainbow_Blast =EffectPath+ "effect_rainbow_blast";
    public const string effect_juneng_fly = EffectPath + "effect_juneng_fly";
    #endregion

    #region AnimationPrefab
    /// <summary>
    /// All seven animation constants are built from this folder, so changing it moves them all.
    /// </summary>
    public const string AnimationPath = "Prefabs/Anim/";
    public const string FireflyAnim = AnimationPath + "target_firefly_0";
    public const string MovieAnim = AnimationPath + "movieAnim";
    public const string FlyingCoin = AnimationPath + "effect_coin_6";
    public const string AnimFreeCoin = AnimationPath + "AnimFreeCoin";
    public const string AnimMagicHammer = AnimationPath + "hammer";
    public const string AnimMagicBomb = AnimationPath + "bomb";
    public const string AnimMagicSame = AnimationPath + "magicSame";
    #endregion
    #region SceneName
    public const string LevelSelect="LevelSelect";
    public const string LevelPlay = "Play";
    #endregion
    
    #region SpineAnim
    public const string SpineAnimPath  = "Prefabs/SpineAnim/";
    public const string SpineSymbol = SpineAnimPath + "SpineSymbol";
    public const string SpineLoading = SpineAnimPath + "spine_loading";
    public const string SpineJellyBear = SpineAnimPath + "jellybear";
    public const string SpineImageGroup = SpineAnimPath + "SpineImageGroup";
    #endregion

    #region UI

    public const string UIPath = "Prefabs/UI/";
    public const string UICanvasTransition = UIPath + "CanvasTransition";
    #endregion
    
    #region Sound
    /// <summary>
    /// Sound and texture names for the same word can differ: word_amazing here against word_amaze
    /// in WordAmazing, and word_exciting against word_excited. SoundComboPrefix is the only sound
    /// constant named as a prefix.
    /// </summary>
    private  const string SoundPath="Sound/";
    public const string BGMMenu=SoundPath+"music_menu";
    public const string BGMGame=SoundPath+"music_gaming";
    public const  string SoundButtonClick=SoundPath+"sound_button_clicked";
    public const string SoundRoad = SoundPath+ "sound_road";
    public const string SoundCreate = SoundPath+ "sound_create";
    public const string SoundAmazing = SoundPath+ "word_amazing";
    public const string Sound_Good=SoundPath+"word_good";
    public const string Sound_VeryGood=SoundPath+"word_verygood";
    public const string Sound_Well=SoundPath+"word_well";
    public const string Sound_Cool=SoundPath+"word_cool";
    public const string Sound_Wonderful=SoundPath+"word_wonderful";
    
    public const string Sound_Shuffling=SoundPath+"word_shuffling";
    public const string SoundExcited = SoundPath+ "word_exciting";
    public const string SoundMissionCompleted = SoundPath+ "word_missioncompleted";
    public const string SoundIncredible = SoundPath+ "word_incredible";
    public const string SoundReadyGo = SoundPath+ "sound_readygo";
    public const string SoundDialogOut = SoundPath+"sound_dialog_out";
    public const string SoundSwitch = SoundPath+"sound_switch";
    public const string SoundNoSwap = SoundPath+"sound_no_swap";
    public const string SoundCollect = SoundPath+"sound_collect";
    public const string Sound_ClearBear=SoundPath+"sound_clear_bear";
    public const string Sound_ClearCollectable=SoundPath+"sound_clear_collectable";
    public const string SoundBuyMagic=SoundPath+"sound_buy_magic";
    
    public const string SoundClearChocolate = SoundPath+"sound_clear_chocolate";
    public const string SoundClearChocolate2 = SoundPath+"sound_clear_chocolate2";
    public const string SoundClearEgg = SoundPath+"sound_clear_egg";
    /// <summary>
    /// For some items the constant name and the file name differ: SoundClearCat plays
    /// sound_clear_fruit and SoundClearCoconut plays sound_clear_move_stone.
    /// </summary>
    public const string SoundClearCat = SoundPath+"sound_clear_fruit";
    public const string SoundClearLock = SoundPath+"sound_clear_lock";
    public const string SoundClearCoconut = SoundPath+"sound_clear_move_stone";
    public const string SoundClearOil = SoundPath+"sound_clear_oil";
    public const string SoundClearOil2 = SoundPath+"sound_clear_oil2";
    public const string SoundClearStone = SoundPath+"sound_clear_stone";
    public const string SoundComboPrefix = SoundPath+"sound_combo";
    
    
    
    
    public const string SoundToolLine=SoundPath+"sound_tool_line";
    public const string SoundToolSameSame=SoundPath+"sound_tool_samesame";
    public const string SoundToolBomb=SoundPath+"sound_tool_bomb1";
    public const string SoundToolBombLine=SoundPath+"sound_tool_bomb_line";
    /// <summary>
    /// Points to sound_tool_bomb, whereas SoundToolBomb points to sound_tool_bomb1.
    /// </summary>
    public const string Sound_TwoSame_Blast=SoundPath+"sound_tool_bomb";
    public const string SoundFailed=SoundPath+"music_fail";
    public const string SoundSuccess=SoundPath+"music_succ";
    public const string SoundItemBirdfly = SoundPath+ "sound_item_birdfly";
    public const string SoundItemFirefly = SoundPath+ "sound_item_firefly";
    public const string SoundRainbowTrailFly = SoundPath+"sound_rainbow_fly";
    public const string SoundMagicBombFly = SoundPath+"sound_magic_bomb_fly";
    public const string SoundMagicHammer = SoundPath+"sound_magic_hammer";
    public const string SoundMagicSame = SoundPath + "sound_magic_same";
    
    public const string SoundToolSameBlast = SoundPath+"sound_tool_same_blast_2";
    #endregion
    
    #region do 提示音

    /// <summary>
    /// These are bare keys with no folder, and each value is the lower-case form of its constant
    /// name, such as prop_pre_colrow.
    /// </summary>
    public const string PROP_HAMMER = "prop_hammer";
    public const string PROP_BOMB = "prop_bomb";
    public const string PROP_SAME = "prop_same";
    public const string PROP_PRE_COLROW = "prop_pre_colrow";
    public const string PROP_PRE_BOMB = "prop_pre_bomb";
    public const string PROP_PRE_SAME = "prop_pre_same";
    public const string PROP_FIVE_MOVE = "prop_five_move";

    #endregion

    #region doube bonus -video ad 提示音

    /// <summary>
    /// Each value is the constant name in lower case with the leading USE_ removed, such as
    /// video_buy_prop.
    /// </summary>
    public const string USE_VIDEO_MAIN = "video_main";
    public const string USE_VIDEO_STORE = "video_store";
    public const string USE_VIDEO_BUY_PRE_ITEM = "video_buy_pre_item";
    public const string USE_VIDEO_BUY_PROP = "video_buy_prop";
    public const string USE_VIDEO_OUTMOVE = "video_outmove";
    public const string USE_VIDEO_WIN = "video_win";
    public const string USE_VIDEO_LOSE = "video_lose";

    #endregion
    
    /// <summary>
    /// Consecutive integers run from 0 for tile to 5 for lock with no gaps, so inserting a layer
    /// between two others means renumbering the later ones.
    /// </summary>
    public const int orderTIle = 0;
    public const int orderBear = 1;
    public const int orderJelly = 2;
    public const int orderItem = 3;
    public const int orderOil = 4;
    public const int orderLock = 5;

}
