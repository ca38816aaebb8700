// The engine's part of the start: builds the objects that the game's scene holds and sets every
// field that the scripts read. The scene file itself is the engine's and is not written here; art
// and sounds are blank named placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using DragonBones;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Calls the game's methods on pointer down and up, as an event trigger on a hold button does.
/// </summary>
public class HoldButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Either delegate may be null: Hold leaves down null for Left, Right and B, and up null for
    /// Left and Right, and the ?.Invoke calls then do nothing.
    /// </summary>
    public Action down;
    public Action up;

    public void OnPointerDown(PointerEventData eventData)
    {
        down?.Invoke();
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        up?.Invoke();
    }
}

public static class GameScene
{
    /// <summary>
    /// Localization keys for the four upgrade rows, indexed by the stat number (0 to 3) that each
    /// row's button passes to BuyStat.
    /// </summary>
    private static readonly string[] StatKeys = { "STAT_POWER", "STAT_DEFENSE", "STAT_HEALTH", "STAT_REGEN" };
    /// <summary>
    /// Localization keys for the four tournament entries, in the same order as the ID and PlayGame
    /// number each entry gets.
    /// </summary>
    private static readonly string[] TournamentKeys = { "UNDERGROUND", "CLUB", "TOURNAMENT", "CHAMPIONSHIP" };
    /// <summary>
    /// Each end-screen row uses one of these as both its node name and its localization key; the
    /// order must match the counts and sums assignments near the end of Build, where index 0
    /// becomes fightMoney and index 4 knockdowns.
    /// </summary>
    private static readonly string[] EndRows = { "FIGHT_MONEY", "HITS_LANDED", "HITS_BLOCKED", "COMBOS_LANDED", "KNOCKDOWNS" };
    /// <summary>
    /// Collects every localized label that Label makes during one Build, for ui.texts.
    /// </summary>
    private static List<TMP_Text> labels;

    /// <summary>
    /// Builds the scene under one inactive root, then activates it, so that Awake and OnEnable run
    /// in hierarchy order.
    /// </summary>
    public static GameObject Build()
    {
        // Reset so that a second Build, as from a later Launch, does not carry the previous
        // scene's labels into ui.texts.
        labels = new List<TMP_Text>();
        GameObject scene = new GameObject("Scene");
        scene.SetActive(false);

        // Children of the root are added in the order Awake will run at activation: SaveSystem
        // before GameManager, and the managers before the ring and the canvas.
        Node("SaveSystem", scene).AddComponent<SaveSystem>();
        GameManager gameManager = Node("GameManager", scene).AddComponent<GameManager>();
        AudioManager audio = Node("AudioManager", scene).AddComponent<AudioManager>();
        audio.musicSource = Node("Music", audio.gameObject).AddComponent<AudioSource>();
        audio.soundsSource = Node("Sounds", audio.gameObject).AddComponent<AudioSource>();
        audio.soundsSource2 = Node("Sounds2", audio.gameObject).AddComponent<AudioSource>();
        // The node named Ambience is the one stored as soundsSource3.
        audio.soundsSource3 = Node("Ambience", audio.gameObject).AddComponent<AudioSource>();
        // An orthographic size is half the view height, so 540 shows 1080 units, which is the
        // height of the background sprite below and of the screen the stub reports.
        Node("Main Camera", scene).AddComponent<Camera>().orthographicSize = 540;
        GameObject background = Node("Background", scene);
        SpriteRenderer bgImage = background.AddComponent<SpriteRenderer>();
        bgImage.sprite = Blank("background", 2160, 1080);
        background.AddComponent<Scale>();
        LevelManager level = Node("LevelManager", scene).AddComponent<LevelManager>();
        ButtonManager buttons = Node("ButtonManager", scene).AddComponent<ButtonManager>();

        GameObject ring = Node("Ring", scene);
        // The player starts 400 units right of the ring's centre and the rival 400 units left;
        // Node sets only x.
        GameObject playerObject = Node("Player", ring, 400);
        playerObject.layer = 8;
        Player player = playerObject.AddComponent<Player>();
        player.speed = 10;
        Character playerBoxer = Boxer(playerObject, RigidbodyType2D.Dynamic);
        // This is set after Boxer because Boxer adds the Rigidbody2D; before that call,
        // GetComponent would find none.
        playerObject.GetComponent<Rigidbody2D>().drag = 0.5f;
        GameObject rivalObject = Node("Rival", ring, -400);
        rivalObject.layer = 9;
        Rival rival = rivalObject.AddComponent<Rival>();
        rival.speed = 300;
        // A kinematic body, unlike the player's dynamic one, is moved only by code, not by forces
        // or collisions.
        rival.boxer = Boxer(rivalObject, RigidbodyType2D.Kinematic);

        GameObject prefabs = Node("Prefabs", scene);
        // The prefabs node is inactive, so these templates stay out of the running scene and
        // Program's Active and Show walks skip them; only copies instantiated under active parents
        // take part.
        prefabs.SetActive(false);
        // Three fighter armatures, Fighter0 to Fighter2, go to ui.fighters, and three rival
        // armatures, RivalFighter0 to RivalFighter2, go to level.rivalsToSpawn.
        GameObject[] fighters = Enumerable.Range(0, 3).Select(i => Armature("Fighter" + i, prefabs).gameObject).ToArray();
        GameObject[] rivals = Enumerable.Range(0, 3).Select(i => Armature("RivalFighter" + i, prefabs).gameObject).ToArray();
        GameObject hitText = Node("HitText", prefabs);
        hitText.AddComponent<TextMeshProUGUI>();
        hitText.AddComponent<SelfDestroy>().destroyInTime = 1;

        level.player = player;
        level.timeLength = 60;
        level.screenRing = ring;
        // The player's Character is at index 0 and the rival's at index 1.
        level.boxers = new[] { playerBoxer, rival.boxer };
        level.rivalsToSpawn = rivals;
        level.hitSounds = new[] { Clip("hit") };
        level.manHitSounds = new[] { Clip("manHit") };
        level.blockSounds = new[] { Clip("block") };
        level.bellSound = Clip("bell");
        level.ambience = Clip("ambience");
        level.boosterSound = Clip("booster");
        level.coinSound = Clip("coin");
        level.cashSound = Clip("cash");
        level.knockdownSound = Clip("knockdown");
        level.upgradeSound = Clip("upgrade");
        buttons.clickSound = Clip("click");
        buttons.menuMusic = Clip("menuMusic");
        buttons.gameMusic = Clip("gameMusic");
        buttons.trophyMusic = Clip("trophyMusic");

        GameObject canvas = Node("Canvas", scene);
        UIManager ui = canvas.AddComponent<UIManager>();
        buttons._ui = ui;
        ui.fighters = fighters;
        // There are two slots: 0 holds the intro screen's fighter copy and 1 holds the menu's,
        // both made from fighters[0] below.
        ui.currentFighters = new GameObject[2];
        // Seven flag sprites, flag_en to flag_ru, in the same order as the first seven
        // SystemLanguage values in the engine stub.
        ui.allLangFlags = new[] { "en", "de", "es", "fr", "it", "pt", "ru" }.Select(l => Blank("flag_" + l)).ToArray();
        ui.soundOn = Blank("soundOn");
        ui.soundOff = Blank("soundOff");
        ui.background = bgImage.sprite;
        ui.dualBackground = Blank("dualBackground", 2160, 1080);
        ui.bgImage = bgImage;
        // Ten sprites, count1 to count10, so index 0 holds count1 and index 9 holds count10.
        ui.imgCountingSprites = Enumerable.Range(1, 10).Select(i => Blank("count" + i)).ToArray();
        // The order is club, national, world, the same as the trophy counts on the trophies
        // screen.
        ui.trophiesSprites = new[] { Blank("clubTrophy"), Blank("nationalTrophy"), Blank("worldTrophy") };
        ui.hitMissTextParticle = hitText.GetComponent<TMP_Text>();

        // The intro is made with Node, not Screen, so it is the one top-level screen active when
        // the scene starts; all the other screens begin hidden.
        GameObject intro = ui.IntroScreen = Node("IntroScreen", canvas);
        ui.currentFighters[0] = Instantiate(fighters[0], Node("FighterSlot", intro).transform);
        // The flag button is given no key, so it gets no label; its Image becomes langFlag.
        ui.langFlag = Btn("Flag", intro, ui.ChangeFlag).image;
        Btn("FighterLeft", intro, () => ui.ChangeFighter(false));
        Btn("FighterRight", intro, () => ui.ChangeFighter(true));
        // The sound button starts on the soundOn sprite; its Image and the menu's SoundIcon
        // together make up ui.soundIcons.
        Button sound = Btn("Sound", intro, buttons.ToggleSound);
        sound.image.sprite = ui.soundOn;
        Btn("Play", intro, buttons.LoadMainMenu, "PLAY");
        Btn("Info", intro, buttons.LoadInfo, "INSTRUCTIONS");

        GameObject info = ui.InfoScreen = Screen("InfoScreen", canvas);
        Label("Title", info, "INSTRUCTIONS");
        // This is the only label given CASE_TYPE.NONE instead of Label's default UPPER_FIRST.
        Label("Text", info, "INSTRUCTIONS_TEXT", CASE_TYPE.NONE);
        Btn("Back", info, buttons.Back, "CLOSE");

        GameObject menu = ui.MenuScreen = Screen("MenuScreen", canvas);
        // A one-element array: the menu's Coins text is the only coins display.
        ui.coinsTexts = new[] { Text("Coins", menu) };
        ui.currentFighters[1] = Instantiate(fighters[0], Node("FighterSlot", menu).transform);
        Image soundIcon = Node("SoundIcon", menu).AddComponent<Image>();
        soundIcon.sprite = ui.soundOn;
        ui.soundIcons = new[] { sound.image, soundIcon };
        Btn("Back", menu, buttons.Back);
        Btn("Tournaments", menu, buttons.LoadTournamentScreen, "TOURNAMENT");
        Btn("Trophies", menu, buttons.LoadTrophyScreen, "TROPHY");

        // The upgrade screen is a plain Node inside the menu, so its rows show whenever the menu
        // does.
        GameObject upgrade = ui.UpgradeScreen = Node("UpgradeScreen", menu);
        Label("Title", upgrade, "UPGRADE");
        ui.statNum = new TMP_Text[4];
        ui.statPrice = new TMP_Text[4];
        ui.statBtns = new Button[4];
        for (int i = 0; i < 4; i++)
        {
            // The lambda needs its own copy of i: the for loop's i is shared, so every button
            // would read 4 after the loop and call BuyStat(4); the copy gives 0 to 3.
            int stat = i;
            GameObject row = Node("Row" + i, upgrade);
            Label("Name", row, StatKeys[i]);
            ui.statNum[i] = Text("Level", row);
            ui.statPrice[i] = Text("Price", row);
            ui.statBtns[i] = Btn("Upgrade" + i, row, () => gameManager.BuyStat(stat), "UPGRADE");
        }

        GameObject tournaments = ui.TournamentScreen = Screen("TournamentScreen", menu);
        Label("Title", tournaments, "TOURNAMENT");
        for (int i = 0; i < 4; i++)
        {
            // The same capture copy as stat above, so the buttons call PlayGame with 0 to 3.
            int type = i;
            GameObject entry = Node("Entry" + i, tournaments);
            TournamentMenuLoader loader = entry.AddComponent<TournamentMenuLoader>();
            loader.ID = i;
            Label("Name", entry, TournamentKeys[i]);
            loader.seasonText = Text("Season", entry);
            loader.strikeText = Text("Strike", entry);
            // Both fields point at the one Strike text, so a write through either shows in the
            // same node.
            loader.champTimeText = loader.strikeText;
            loader.playBtn = Btn("Play" + i, entry, () => buttons.PlayGame(type));
            // This is plain text, not a Label: it has no key and is left out of ui.texts.
            Text("Label", loader.playBtn.gameObject);
            // Only entry 1 gets an unlock button; lockedBtn stays unset on entries 0, 2 and 3.
            if (i == 1)
            {
                // The button unlocks tournament 1 and then calls Load on this entry's own loader;
                // loader is declared inside the loop body, so each closure holds its own.
                loader.lockedBtn = Btn("Unlock", entry, () => { gameManager.UnlockTournament(1); loader.Load(); });
                Text("Label", loader.lockedBtn.gameObject);
            }
            if (i == 3)
            {
                // Entry 3, keyed CHAMPIONSHIP, is the one the UI holds as champTournament.
                ui.champTournament = loader;
            }
        }
        Btn("Back", tournaments, buttons.Back);

        GameObject trophies = ui.TrophiesScreen = Screen("TrophiesScreen", menu);
        TrophyLoader trophyLoader = trophies.AddComponent<TrophyLoader>();
        Label("Title", trophies, "TROPHY");
        trophyLoader.trophiesNum = new[] { Text("Club", trophies), Text("National", trophies), Text("World", trophies) };
        Btn("Back", trophies, buttons.Back);

        // This screen is a child of the menu, as are the tournament and trophies screens, so it
        // can be active in the hierarchy only while the menu is.
        GameObject newTrophy = ui.newTrophyScreen = Screen("NewTrophyScreen", menu);
        Label("Title", newTrophy, "CONGRATULATIONS");
        ui.trophy = Node("Trophy", newTrophy).AddComponent<Image>();
        ui.trophyLabel = Text("TrophyLabel", newTrophy);
        ui.trophyPrice = Text("TrophyPrice", newTrophy);
        Btn("Ok", newTrophy, buttons.Back, "OK");

        GameObject vs = ui.VsScreen = Screen("VsScreen", canvas);
        Label("You", vs, "YOU");
        // An empty holder that is handed only to LevelManager, not to the UI.
        level.vsScreenRival = Node("RivalSlot", vs);

        GameObject game = ui.GameScreen = Screen("GameScreen", canvas);
        ui.time = Text("Time", game);
        // All six bar names end in Bar, which makes Program's show print their fill amount instead
        // of a sprite name.
        ui.playerHPBar = Bar("PlayerHPBar", game);
        ui.rivalHPBar = Bar("RivalHPBar", game);
        ui.playerEnergyBar = Bar("PlayerEnergyBar", game);
        ui.rivalEnergyBar = Bar("RivalEnergyBar", game);
        ui.playerChargeBar = Bar("PlayerChargeBar", game);
        ui.rivalChargeBar = Bar("RivalChargeBar", game);
        ui.playerScore = Text("PlayerScore", game);
        ui.rivalScore = Text("RivalScore", game);
        ui.imgCountingNum = Node("Counting", game).AddComponent<Image>();
        Btn("Pause", game, buttons.Pause);
        // Left and Right pass no delegates, so a press on them reaches the game only through the
        // IsPressed state of the returned PlayerButtons.
        player.LeftButton = Hold("Left", game, null, null);
        player.RightButton = Hold("Right", game, null, null);
        player.A = Hold("A", game, player.Attack, player.ReleaseAttack);
        // B has only a release call; its press shows only in IsPressed.
        player.B = Hold("B", game, null, player.ReleaseBlock);
        player.C = Hold("C", game, player.PushAttack, player.ReleasePushAttack);

        ui.animationsFolder = Node("AnimationsFolder", canvas);

        GameObject pause = ui.PauseScreen = Screen("PauseScreen", canvas);
        Label("Title", pause, "PAUSE");
        Btn("Resume", pause, buttons.Resume);
        // Restart goes straight to LevelManager, unlike the other pause buttons, which go through
        // ButtonManager.
        Btn("Restart", pause, level.Restart);
        Btn("Menu", pause, buttons.LoadMainMenu);

        GameObject end = ui.EndGameScreen = Screen("EndGameScreen", canvas);
        ui.endAnimation = end.AddComponent<Animator>();
        ui.wonLoseText = Text("WonLose", end);
        // TimeOut is a localized label collected in ui.texts, while WonLose is plain text with no
        // key.
        ui.timeOutText = Label("TimeOut", end, "TIME_OUT");
        TMP_Text[] counts = new TMP_Text[5];
        TMP_Text[] sums = new TMP_Text[5];
        ui.allStats = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            // Each row is stored in allStats at the same index as its count and sum.
            GameObject row = ui.allStats[i] = Node(EndRows[i], end);
            Label("Name", row, EndRows[i]);
            counts[i] = Text("Count", row);
            sums[i] = Text("Sum", row);
        }
        // The index order follows EndRows: 0 is fight money, 1 hits landed, 2 hits blocked, 3
        // combos and 4 knockdowns.
        ui.fightMoney = counts[0];
        ui.hitsLanded = counts[1];
        ui.hitsBlocked = counts[2];
        ui.combosLanded = counts[3];
        ui.knockdowns = counts[4];
        ui.fightMoneySum = sums[0];
        ui.hitsLandedSum = sums[1];
        ui.hitsBlockedSum = sums[2];
        ui.combosLandedSum = sums[3];
        ui.knockdownsSum = sums[4];
        ui.totalCoins = Text("Total", end);
        Btn("Claim", end, buttons.EndGame, "CLAIM");

        // This is taken after the last Label call; any label made later would not be in ui.texts.
        ui.texts = labels.ToArray();
        // The root is activated last, once every field above is set, so no component wakes with a
        // field still unassigned.
        scene.SetActive(true);
        return scene;
    }

    /// <summary>
    /// Every object is made here: it is parented under parent at local position (x, 0, 0), and only
    /// the two boxers pass an x.
    /// </summary>
    private static GameObject Node(string name, GameObject parent, float x = 0)
    {
        GameObject node = new GameObject(name);
        node.transform.SetParent(parent.transform);
        node.transform.localPosition = new Vector3(x, 0, 0);
        return node;
    }

    /// <summary>
    /// The screen is hidden on itself, so its whole subtree stays out of the running scene, and out
    /// of Program's Active and Show walks, until something activates it.
    /// </summary>
    private static GameObject Screen(string name, GameObject parent)
    {
        GameObject screen = Node(name, parent);
        screen.SetActive(false);
        return screen;
    }

    private static GameObject Instantiate(GameObject original, Transform parent)
    {
        return UnityEngine.Object.Instantiate(original, parent);
    }

    /// <summary>
    /// Adds, in order, the Character, a Rigidbody2D of the given type, a circle collider of radius
    /// 100, an armature child named after the boxer (Player gives PlayerArmature) and a TextSpawn
    /// point 200 units above.
    /// </summary>
    private static Character Boxer(GameObject boxer, RigidbodyType2D bodyType)
    {
        Character character = boxer.AddComponent<Character>();
        boxer.AddComponent<Rigidbody2D>().bodyType = bodyType;
        boxer.AddComponent<CircleCollider2D>().radius = 100;
        character.db = Armature(boxer.name + "Armature", boxer);
        character.textSpawn = Node("TextSpawn", boxer).transform;
        character.textSpawn.localPosition = new Vector3(0, 200, 0);
        return character;
    }

    private static UnityArmatureComponent Armature(string name, GameObject parent)
    {
        return Node(name, parent).AddComponent<UnityArmatureComponent>();
    }

    /// <summary>
    /// The default size is 100 by 100; only the background and dualBackground pass 2160 by 1080.
    /// </summary>
    private static Sprite Blank(string name, float width = 100, float height = 100)
    {
        return new Sprite(name, width, height);
    }

    private static AudioClip Clip(string name)
    {
        return new AudioClip(name);
    }

    /// <summary>
    /// Plain, unlocalized text, which is not added to labels.
    /// </summary>
    private static TMP_Text Text(string name, GameObject parent)
    {
        return Node(name, parent).AddComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// This is only valid during Build, which resets labels first.
    /// </summary>
    private static TMP_Text Label(string name, GameObject parent, string key, CASE_TYPE caseType = CASE_TYPE.UPPER_FIRST)
    {
        TMP_Text text = Text(name, parent);
        SetLocalizedText localized = text.gameObject.AddComponent<SetLocalizedText>();
        localized.StringID = key;
        localized.caseType = caseType;
        labels.Add(text);
        return text;
    }

    private static Image Bar(string name, GameObject parent)
    {
        return Node(name, parent).AddComponent<Image>();
    }

    /// <summary>
    /// Every button gets an Image first; with a key, it also gets a localized child named Label, so
    /// the button's text ends up in ui.texts.
    /// </summary>
    private static Button Btn(string name, GameObject parent, Action click, string key = null)
    {
        GameObject node = Node(name, parent);
        node.AddComponent<Image>();
        Button button = node.AddComponent<Button>();
        button.onClick.AddListener(click);
        if (key != null)
        {
            Label("Label", node, key);
        }
        return button;
    }

    /// <summary>
    /// Puts both a HoldButton and a PlayerButtons on one node, so a single pointer event reaches
    /// both: the game's delegates run and IsPressed changes. Only the PlayerButtons is returned.
    /// </summary>
    private static PlayerButtons Hold(string name, GameObject parent, Action down, Action up)
    {
        GameObject node = Node(name, parent);
        node.AddComponent<Image>();
        HoldButton hold = node.AddComponent<HoldButton>();
        hold.down = down;
        hold.up = up;
        return node.AddComponent<PlayerButtons>();
    }
}
