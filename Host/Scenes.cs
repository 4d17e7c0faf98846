/*
 * Builds each scene of the host by name. Build first makes sure one UmengManager exists, then
 * either makes the single script a simple scene needs or goes to Menu, Level or End, and answers
 * false for a name it cannot build. Every object comes from Scenery's Obj and Script. Fill then
 * creates whatever serialized fields are still empty, so each value set before a Fill call is
 * kept. Objects are spread along the axes, so markers, cameras and scenery each get their own
 * place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RollerRally;
using UnityEngine;
using static Host.Scenery;

namespace Host
{
    /// <summary>
    /// The scenes in build order, each made with only what its scripts look up: the objects with
    /// their components, names and tags, the hierarchies the code walks and the values it needs.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// Four worlds, each with tracks 1 to 5 and then track 0, the endless one: Level_1.1 …
        /// Level_1.5, Level_1.0, Level_2.1 …, 24 names in all.
        /// </summary>
        public static readonly string[] Levels = Enumerable.Range(1, 4)
            .SelectMany(w => new[] { 1, 2, 3, 4, 5, 0 }.Select(t => "Level_" + w + "." + t)).ToArray();
        /// <summary>
        /// Splash is at index 0, which Session.Start loads when no scene is named. Menu, Intro and
        /// IntroNext follow, so the levels start at index 4 and the two end scenes close the list.
        /// </summary>
        public static readonly string[] Order = new[] { "Splash", "Menu", "Intro", "IntroNext" }
            .Concat(Levels).Concat(new[] { "EndScene", "EndSceneVolcano" }).ToArray();

        // The store's goods, priced as Menu.purchaseSucceeded reports them.
        static readonly (string pid, int price)[] Goods =
        {
            ("1", 4), ("2", 4), ("3", 4), ("4", 4), ("AllScene", 8), ("All", 20), ("Arnie", 2), ("Olof", 4), ("Gert", 6),
            ("Reborn", 1), ("Boost", 1), ("Teleport", 1), ("Shield", 1), ("TimeMode", 2), ("RemoveAd", 2),
        };

        /// <summary>The scenes are built as the TV build: the scripts' isHdtvVersion and isTv set.</summary>
        public static bool Tv;

        /// <summary>
        /// Gives whether the name is a scene this host can build. The UmengManager check has
        /// already run even when the answer is false.
        /// </summary>
        public static bool Build(string name)
        {
            // UmengManager keeps itself across loads, so the analytics session lasts the run: made with the first scene.
            if (!GameObject.Find("UmengManager")) Script<UmengManager>("UmengManager");
            switch (name)
            {
                // Splash, Menu and the levels take the TV flag from Tv. Intro and IntroNext get
                // only their bare script.
                case "Splash": Script<Splash>("Splash", set: s => s.isHdtvVersion = Tv); return true;
                case "Intro": Script<Intro>("Intro"); return true;
                case "IntroNext": Script<IntroNext>("IntroNext"); return true;
                case "Menu": Menu(); return true;
                // Both end scenes are built alike.
                case "EndScene":
                case "EndSceneVolcano": End(); return true;
            }
            // Only names in Levels reach Level, so NextLevel can read the world and track digits
            // at fixed positions.
            if (!Levels.Contains(name)) return false;
            Level(name);
            return true;
        }

        /// <summary>
        /// Tagged MainCamera so that Camera.main finds it.
        /// </summary>
        static GameObject Camera(float x = 0, float y = 0, float z = 0)
        {
            GameObject cam = Obj("Main Camera", null, x, y, z, "MainCamera");
            cam.AddComponent<Camera>();
            return cam;
        }

        /// <summary>
        /// A root object with no parent, used only for its position, so its local position is its
        /// world position.
        /// </summary>
        static Transform Marker(string name, float x, float y, float z) => Obj(name, null, x, y, z).transform;

        static void Menu()
        {
            GameObject cam = Camera();
            // One LevelButton per level, 5 units apart along z from z 5: Level_1.1 is at 5 and
            // Level_4.0, the 24th, at 120. Each button's level and title are its scene name, and
            // only Level_1.1 starts unlocked.
            GameObject[] buttons = Levels.Select((level, i) => Script<LevelButton>(level, null, 0, 0, 5 * (i + 1), set: b =>
            {
                b.levelToLoad = level;
                b.levelTitle = level;
                b.startUnlocked = level == "Level_1.1";
            }).gameObject).ToArray();

            // The menu character is player/Body/Model with PlayerChanger on the token. Each
            // selectable character also gets a prefab taken out of the scene.
            GameObject token = Obj("player");
            var changer = token.AddComponent<PlayerChanger>();
            changer.model = Obj("Model", Obj("Body", token.transform).transform).AddComponent<Animation>();
            changer.bunnyPrefab = CharacterPrefab("BunnyPrefab");
            changer.arniePrefab = CharacterPrefab("ArniePrefab");
            changer.olofPrefab = CharacterPrefab("OlofPrefab");
            changer.gertiePRefab = CharacterPrefab("GertiePrefab");

            // The store stands 100 units along x, where the storeCamPos, storeTop and storeBottom
            // markers below also are.
            GameObject storeObject = Obj("store", null, 100);
            var store = storeObject.AddComponent<Store>();
            Set(store, "menu", cam);
            // One StoreGood per Goods entry under the store, 2 units apart from z 24 downward, so
            // RemoveAd, the 15th, is at z -4. Set reaches the fields by name through reflection,
            // whatever their access.
            Set(store, "allGoods", Goods.Select((g, i) => Script<StoreGood>("Good" + g.pid, storeObject.transform, 0, 0, 24 - 2 * i)).ToList());
            // Built in the same order as allGoods, so index i of one list matches index i of the
            // other. Name and description keys are Good+pid and Good+pid+Desc, such as Good1Desc,
            // and TextManager gives back a key as it stands if the table lacks it.
            Set(store, "allGoodData", Goods.Select(g => new Good
            {
                pid = g.pid, uiName = "Good" + g.pid, desc = "Good" + g.pid + "Desc", price = g.price,
                image = new Texture2D(64, 64) { name = "Good" + g.pid },
            }).ToList());
            // Runs after the Sets, so it only creates the store fields still empty.
            Fill(store);

            // Disabled at start. It sits at y 100 with the turntable, the four character models
            // and the selection background.
            var characterCam = Obj("characterCam", null, 0, 100).AddComponent<Camera>();
            characterCam.enabled = false;
            var menu = cam.AddComponent<Menu>();
            menu.isHdtvVersion = Tv;
            menu.levelButtons = buttons;
            menu.player = changer;
            menu.store = store;
            menu.characterCam = characterCam;
            menu.characterModels = Enumerable.Range(0, 4).Select(i =>
            {
                GameObject m = Obj("characterModel" + i, null, 0, 100);
                m.AddComponent<Animation>();
                return m;
            }).ToArray();
            // The dialogs and buttons are on the interface layer, which a camera of its own shows.
            Transform ui = Obj("UI", collider: false).transform;
            // The obstacle is the only field placed on the UI layer by hand. storeUI stands with
            // the store at x 100.
            menu.obstacle = Script<Hide>("obstacle", ui).gameObject;
            menu.storeUI = Script<Dlg>("storeUI", null, 100);
            menu.characterTurntable = Marker("characterTurntable", 0, 100, 5);
            // mapTop is 10 past the last button (z 130 for 24 levels) and mapBottom 15 before the
            // first one at z 5, so the range covers every button.
            menu.mapTop = Marker("mapTop", 0, 0, 5 * Levels.Length + 10);
            menu.mapBottom = Marker("mapBottom", 0, 0, -10);
            menu.mapCamPos = Marker("mapCamPos", 0, 0, 0);
            menu.storeTop = Marker("storeTop", 100, 0, 30);
            menu.storeBottom = Marker("storeBottom", 100, 0, -40);
            menu.storeCamPos = Marker("storeCamPos", 100, 0, 0);
            // The remaining empty menu fields are made under UI. Their Transform fields land on
            // the layer at y -50, not beside the menu.
            Fill(menu, ui);

            GameObject share = Obj("ShareSDK");
            var sdk = share.AddComponent<cn.sharesdk.unity3d.ShareSDK>();
            share.AddComponent<InitialShareSDK>().ShareSDK = sdk;
            Script<CharacterSelectBG>("CharacterSelectBG", null, 0, 100, 10);
            Script<MapScale>("MapScale");
            Script<LevelFlash>("LevelFlash");
        }

        /// <summary>
        /// Gives the scene that finishing a level unlocks: the next track of the same world, or
        /// track 1 of the next world after track 5. It gives empty for an endless track and for
        /// Level_4.5. Characters 6 and 8 of Level_W.T are W and T, so Level_1.3 gives Level_1.4 and
        /// Level_2.5 gives Level_3.1.
        /// </summary>
        static string NextLevel(string level)
        {
            int w = level[6] - '0', t = level[8] - '0';
            if (t == 0 || level == "Level_4.5") return "";
            return t < 5 ? "Level_" + w + "." + (t + 1) : "Level_" + (w + 1) + ".1";
        }

        static void Level(string name)
        {
            // Track 0 is the endless mode.
            bool endless = name.EndsWith(".0");
            Camera(0, 5, -20);
            // Centred at x 250, between the start at 0 and the finish flag at 500. Session's
            // ground command finds it by this name.
            Obj("Ground", null, 250, -1);

            // Tagged Player: Session's ground command finds it by tag, and contacts default to it
            // by name.
            GameObject player = Obj("Player", null, 0, 0, 0, "Player");
            player.AddComponent<Rigidbody>();
            Transform body = Obj("Body", player.transform).transform;
            var pc = player.AddComponent<PlayerController>();
            player.AddComponent<MovementRecorder>();
            pc.model = Obj("Model", body).AddComponent<Animation>();
            pc.arniePrefab = CharacterPrefab("ArniePrefab");
            pc.olofPrefab = CharacterPrefab("OlofPrefab");
            pc.gertiePRefab = CharacterPrefab("GertiePrefab");
            pc.jumpSpeed = 10;
            pc.isTv = Tv;
            pc.rebornPos = Marker("start", 0, 0, 0);
            // Runs after the values above, so they are kept.
            Fill(pc);
            Script<LandingText>("LandingText", player.transform, 0, 2);
            Script<BlobShadow>("BlobShadow", player.transform, 0, -1);
            Script<EyeBlink>("EyeBlink", body);

            // Both the plain Ghost and the endless KillerGhost have this shape: a
            // RecordedMovementPlayer whose model is an animated Model child.
            GameObject Ghost(string ghostName)
            {
                GameObject g = Obj(ghostName);
                g.AddComponent<RecordedMovementPlayer>().model = Obj("Model", g.transform).AddComponent<Animation>();
                return g;
            }
            GameObject ghost = Ghost("Ghost");
            // The plain Ghost is taken out of the scene as a prefab for the controller's ghost
            // field. The KillerGhost stays in the scene as a racer.
            Engine.MakePrefab(ghost);
            var racers = new List<Transform> { player.transform };
            // The player comes first among the racers, followed by either the KillerGhost or three
            // AI racers tagged AI at x 20, 40 and 60.
            if (endless) racers.Add(Ghost("KillerGhost").transform);
            else
                for (int i = 1; i <= 3; i++) racers.Add(Obj("AI" + i, null, 20 * i, 0, 0, "AI").transform);

            // The particle system is added in set, before Fill runs, so the carrot's own object
            // already carries one.
            var carrot = Script<GoldenCarrot>("GoldenCarrot", null, 140, 2, 0, "GoldenCarrot", c => c.gameObject.AddComponent<ParticleSystem>());
            GameObject controller = Obj("GameController", null, 0, 0, 0, "GameController");
            var gc = controller.AddComponent<GameController>();
            gc.player = pc;
            gc.racers = racers.ToArray();
            gc.ghost = ghost;
            // 1-based position in Levels: Level_1.1 is 1, Level_1.0 is 6 and Level_2.1 is 7.
            gc.levelIndex = Array.IndexOf(Levels, name) + 1;
            gc.levelName = name;
            gc.nextLevelUnlocked = NextLevel(name);
            gc.isEndlessMode = endless;
            gc.isHdtvVersion = Tv;
            gc.isLastLevelMolten = name == "Level_4.5";
            gc.goldCarrot = carrot.gameObject;
            // Fill makes the HUD, the result dialog and their own fields recursively. The lookups
            // below reach into them by field name.
            Fill(gc);
            // As the level holds them: the flashes hidden, the landing message off, each count on its button,
            // the best label on the best mark; Level_1.1 and Level_1.2 without the buttons their tutorials show;
            // the endless golden carrot waits for the second portal lap.
            foreach (string flash in new[] { "jumpFlash", "boostFlash", "teleportFlash" }) ((GameObject)Get(gc.hud, flash)).SetActive(false);
            gc.hud.info.renderer.enabled = false;
            foreach (string item in new[] { "boost", "teleport", "shield" })
                ((Component)Get(gc.hud, item + "Num")).transform.parent = ((Component)Get(gc.hud, item + "Btn")).transform;
            string[] tutorialBtns = name == "Level_1.1" ? new[] { "jumpBtn", "boostBtn" } : name == "Level_1.2" ? new[] { "boostBtn", "teleportBtn" } : new string[0];
            foreach (string btn in tutorialBtns) ((Component)Get(gc.hud, btn)).gameObject.SetActive(false);
            ((Component)Get(gc.resultDlg, "bestLabel")).transform.parent = ((GameObject)Get(gc.resultDlg, "bestMark")).transform;
            // The carrot starts inactive only in endless levels.
            carrot.gameObject.SetActive(!endless);

            Script<FinishLine>("FinishFlag", null, 500, 0, 0, "FinishFlag");
            Script<LightSpin>("LightSpin", null, 500, 5, 5, "LightSpin");
            Script<AmbientMusic>("Music", tag: "Music");
            Script<RebornZone>("RebornZone", null, 10);
            Script<TutorialZone>("TutorialZone", null, 15, set: z => z.index = TutorialType.Boost);
            Script<Coin>("Coin", null, 30, 1);
            Script<Crate>("Crate", null, 40);
            // A ring crate's children are all pieces it flings.
            Crate ring = Script<Crate>("RingCrate", null, 45, set: c => { c.isRing = true; c.breakVfx = Obj("ringVfx").AddComponent<ParticleSystem>(); });
            // Two kinematic pieces as the ring crate's only children.
            for (int i = 0; i < 2; i++) Obj("Piece" + i, ring.transform).AddComponent<Rigidbody>().isKinematic = true;
            Script<CrateTNT>("CrateTNT", null, 50);
            Script<TNT>("TNT", null, 60);
            Script<Barrier>("Barrier", null, 70);
            Script<Spikes>("Spikes", null, 80);
            Script<Fallout>("Fallout", null, 85, -30);
            Script<Cannon>("Cannon", null, 100, set: c => c.speed = 30);
            Script<Fan>("Fan", null, 110, 0, 0, "Fan");
            // The swing gets its Rigidbody before Fill.
            Script<Swing>("Swing", null, 120, 6, 0, set: s => s.gameObject.AddComponent<Rigidbody>());
            Script<SpeedGate>("SpeedGate", null, 130);
            Plane plane = Script<Plane>("Plane", null, 150, 2);
            Script<FadeTexture>("FadeTexture", null, 160);
            // The plane is made first so the wake can be handed its transform.
            Script<WakeFollow>("WakeFollow", null, 150, -1, set: w => w.ship = plane.transform);
            Script<DestroyAfter>("DestroyAfter", null, 170);
            // Only endless levels have a portal, at x 480 near the finish, pointing to a marker at
            // the origin where the race starts.
            if (endless) Script<Portal>("Portal", null, 480, set: p => p.targetPos = Marker("portalTarget", 0, 0, 0));
        }

        static void End()
        {
            // The main camera carries Rotate with speed (0, 10, 0), and the wake below follows the
            // EndCruiser.
            Script<Rotate>("Main Camera", null, 0, 5, -20, "MainCamera", r => { r.gameObject.AddComponent<Camera>(); r.speed = new Vector3(0, 10, 0); });
            EndCruiser ship = Script<EndCruiser>("EndCruiser");
            Script<WakeFollow>("Wake", null, 0, -1, set: w => w.ship = ship.transform);
        }
    }
}
