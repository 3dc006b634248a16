// Scene 0 (the main scene: home, play, result), built in code from the game's own classes and wired
// field by field as the scene file would be. Objects are made in the order Awake and Start must run:
// managers first (GameManager before SoundManager), Player and GameCamera before GameController.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using NendUnityPlugin.AD;
using NendUnityPlugin.AD.Native;
using GakeNeko;

namespace GakeNekoStart
{
    public static class Scene0
    {
        /// <summary>
        /// Width and Height are the reference screen size in canvas units. They set each canvas's
        /// size and its scaler's reference resolution, and they size the full-screen UI layers such
        /// as HomeInput, GameInput, Pause and the result objects.
        /// </summary>
        public const float Width = 640f;
        public const float Height = 1136f;

        /// <summary>
        /// Game registers this method as the builder for scene 0. Every object it makes gets its
        /// Awake and Start in creation order, so moving a block of lines can change which component
        /// finds its neighbours ready.
        /// </summary>
        public static void Build()
        {
            // ---- managers, each on its own root object ----
            var gameManager = Obj("GameManager").AddComponent<GameManager>();
            // The bannerAd field holds the child GameObject itself, not a component. The banner
            // component is added to it on the next line.
            gameManager.bannerAd = Obj("BannerAd", gameManager.transform);
            gameManager.bannerAd.AddComponent<NendAdBanner>();

            var sound = Obj("SoundManager").AddComponent<SoundManager>();
            // BGM and SE each get their own child object and AudioSource, so music and effects
            // have two separate sources.
            sound.bgmSource = Obj("BGM", sound.transform).AddComponent<AudioSource>();
            sound.seSource = Obj("SE", sound.transform).AddComponent<AudioSource>();
            // gameBGM takes two clips. The other sounds are one clip each, named after the field
            // they fill.
            sound.gameBGM = new[] { Clip("gameBGM1"), Clip("gameBGM2") };
            sound.mainBGM = Clip("mainBGM");
            sound.commonButtonSE = Clip("commonButtonSE");
            sound.gameStartSE = Clip("gameStartSE");
            sound.getCoinSE = Clip("getCoinSE");
            sound.speedUpSE = Clip("speedUpSE");
            sound.speedDownSE = Clip("speedDownSE");
            sound.bellSE = Clip("bellSE");
            sound.doubleJumpSE = Clip("doubleJumpSE");
            sound.tripleJumpSE = Clip("tripleJumpSE");
            sound.gameCompleteSE = Clip("gameCompleteSE");
            sound.gameOver1SE = Clip("gameOver1SE");
            sound.gameOver2SE = Clip("gameOver2SE");
            sound.rouletteButtonSE = Clip("rouletteButtonSE");
            sound.rouletteOpen1SE = Clip("rouletteOpen1SE");
            sound.rouletteOpen2SE = Clip("rouletteOpen2SE");
            sound.fallSE = Clip("fallSE");
            sound.turnSE = Clip("turnSE");
            sound.balloonSE = Clip("balloonSE");
            sound.goalSE = Clip("goalSE");

            // This sets the stage count to 50. The home screen's initial "000/050" text shows the
            // same count.
            Obj("StageManager").AddComponent<StageManager>().maxStageNo = 50;

            var characters = Obj("CharacterManager").AddComponent<CharacterManager>();
            characters.normalMaterial = Mat("CatNormal");
            characters.lockedMaterial = Mat("CatLocked");

            Obj("CoinManager").AddComponent<CoinManager>();
            Obj("FadeManager").AddComponent<FadeManager>();
            Obj("LeaderboardManager").AddComponent<LeaderboardManager>();
            Obj("MovieAdManager").AddComponent<MovieAdManager>();
            Obj("InterstitialAdManager").AddComponent<InterstitialAdManager>();

            var bonus = Obj("BonusManager").AddComponent<BonusManager>();
            // With a null parent this dialog is built at the root, apart from the home canvas's
            // own CampaignDialog. It is then turned into a prefab for the bonus manager.
            bonus.campaignDialog = CampaignDialogObject(null, "CampaignDialog");
            Engine.MakePrefab(bonus.campaignDialog.gameObject);

            var campaign = Obj("CampaignManager").AddComponent<Belravio.CampaignManager>();
            campaign.AndroidJsonURL = "https://campaign.example/gakeneko/campaign_android.json";
            campaign.iOSJsonURL = "https://campaign.example/gakeneko/campaign_ios.json";

            // The native side sends its answers to this object by name.
            var nativeObject = Obj("NativeCallback");
            // NativePlugin and NativeCallback share one object so that both sit behind the single
            // name. The NativeCallback reference is kept so its controller links can be set at the
            // end of Build.
            nativeObject.AddComponent<NativePlugin>();
            var nativeCallback = nativeObject.AddComponent<NativeCallback>();

            Obj("EventSystem").AddComponent<EventSystem>();

            // ---- the cat ----
            var playerObject = Obj("Player");
            var player = playerObject.AddComponent<Player>();
            playerObject.AddComponent<Animator>();
            // The body is non-kinematic, so physics moves the cat.
            var playerBody = playerObject.AddComponent<Rigidbody>();
            playerBody.isKinematic = false;
            var capsule = playerObject.AddComponent<CapsuleCollider>();
            // A capsule 1 high, centred at y 0.5, spans local y 0 to 1, so its bottom sits at the
            // object's origin. Its radius of 0.125 makes it 0.25 wide.
            capsule.center = new Vector3(0f, 0.5f, 0f);
            capsule.radius = 0.125f;
            capsule.height = 1f;
            // The mesh is a child named "mesh" and carries one material.
            var mesh = Obj("mesh", playerObject.transform).AddComponent<SkinnedMeshRenderer>();
            mesh.materials = new[] { Mat("Cat") };
            // Both speed effects are children of the player, so they move with it.
            player.speedUpEffect = SpeedEffectObject("SpeedUpEffect", playerObject.transform);
            player.speedDownEffect = SpeedEffectObject("SpeedDownEffect", playerObject.transform);

            var cameraObject = Obj("GameCamera");
            cameraObject.AddComponent<Camera>();
            var gameCamera = cameraObject.AddComponent<GameCamera>();
            gameCamera.player = player;

            // ---- the stage ----
            var stageRoot = Obj("Stage");
            var stageCreator = Obj("StageCreator").AddComponent<StageCreator>();
            stageCreator.rootTransform = stageRoot.transform;
            // The array has 8 slots, and each BlockType value used as an index must be below 8 or
            // the assignment throws. The None slot stays null, so no block is built for it.
            stageCreator.blockInstances = new GameObject[8];
            stageCreator.blockInstances[BlockType.None] = null;
            stageCreator.blockInstances[BlockType.NormalBlock] = Block<NormalBlock>("NormalBlock").gameObject;
            var goal = Block<GoalBlock>("GoalBlock");
            // The goal's particle effect becomes a prefab of its own before the goal block does,
            // so the block's field refers to that prefab.
            goal.effect = Prefab(ParticleObject("GoalEffect"));
            stageCreator.blockInstances[BlockType.GoalBlock] = goal.gameObject;
            var fall = Block<FallBlock>("FallBlock");
            fall.gameObject.AddComponent<Rigidbody>().isKinematic = false;  // FallBlock.Start makes it kinematic
            // The falling block's bell is a separate prefab with its own rigidbody.
            fall.bell = BellPrefab();
            stageCreator.blockInstances[BlockType.FallBlock] = fall.gameObject;
            stageCreator.blockInstances[BlockType.FasterBlock] = Block<FasterBlock>("FasterBlock").gameObject;
            stageCreator.blockInstances[BlockType.SlowlyBlock] = Block<SlowlyBlock>("SlowlyBlock").gameObject;
            stageCreator.blockInstances[BlockType.DoubleJumpBlock] = Block<DoubleJumpBlock>("DoubleJumpBlock").gameObject;
            stageCreator.blockInstances[BlockType.TripleJumpBlock] = Block<TripleJumpBlock>("TripleJumpBlock").gameObject;
            // The loop turns every filled slot into a prefab and skips the null None entry.
            foreach (var block in stageCreator.blockInstances)
            {
                if (block != null) Engine.MakePrefab(block);
            }

            // The row prefab is built at the root, not under the stage root.
            stageCreator.rowInstance = Obj("RowBlock").AddComponent<RowBlock>();
            Engine.MakePrefab(stageCreator.rowInstance.gameObject);

            // CoinCreator is parented under StageCreator, and the creator keeps a direct reference
            // to it.
            var coinCreator = Obj("CoinCreator", stageCreator.transform).AddComponent<CoinCreator>();
            coinCreator.coinInstance = CoinPrefab();
            stageCreator.coinCreator = coinCreator;

            // Four colour strings are given as text, next to one base material and four skybox
            // materials.
            stageCreator.blockColors = new[] { "#F5A623", "#7ED321", "#4A90E2", "#D0021B" };
            stageCreator.blockBaseMaterial = Mat("BlockBase");
            stageCreator.skyboxMaterials = new[] { Mat("Skybox1"), Mat("Skybox2"), Mat("Skybox3"), Mat("Skybox4") };

            // Its top is at y 3.5, under the cat's home spot (0, 3.5, -1).
            var homeGround = Obj("HomeGround");
            homeGround.transform.position = new Vector3(0f, 3f, -1f);
            // The unit box is centred at y 3, so it spans y 2.5 to 3.5, which puts its top at 3.5.
            homeGround.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 1f);
            homeGround.AddComponent<MeshRenderer>().material = Mat("HomeGround");
            stageCreator.homeGround = Prefab(homeGround);

            // The background camera is not a child of the controller: the controller destroys all
            // its children when it lays out new stars.
            var backgroundCamera = Obj("BackgroundCamera").AddComponent<Camera>();
            var background = Obj("Background").AddComponent<BackgroundController>();
            background.backgroundCamera = backgroundCamera;
            var flyer = Obj("BackgroundFlyer");
            flyer.AddComponent<MeshRenderer>().material = Mat("Star");
            // The star's object becomes a prefab first, and BackgroundFlyer is added to the
            // returned prefab object, not to the original.
            background.flyer = Prefab(flyer).AddComponent<BackgroundFlyer>();
            // The flyer range runs from the left-top corner (-10, 10) to the right-bottom corner
            // (10, -10).
            background.flyerRangeLeftTop = new Vector2(-10f, 10f);
            background.flyerRangeRightBottom = new Vector2(10f, -10f);
            background.numOfStarPerQuadrant = 2;
            stageCreator.backgroundController = background;

            var jumpDouble = Obj("JumpDouble");
            jumpDouble.AddComponent<MeshRenderer>().material = Mat("JumpDouble");
            // The double and triple jump markers are prefabs that carry only a renderer and a
            // material each.
            stageCreator.jumpDoubleObject = Prefab(jumpDouble);
            var jumpTriple = Obj("JumpTriple");
            jumpTriple.AddComponent<MeshRenderer>().material = Mat("JumpTriple");
            stageCreator.jumpTripleObject = Prefab(jumpTriple);

            var devStageLoader = Obj("DevStageLoader").AddComponent<DevStageLoader>();
            stageCreator.devStageLoader = devStageLoader;

            // ---- the home canvas ----
            var homeCanvasObject = CanvasObject("HomeCanvas");
            var homeCanvas = homeCanvasObject.GetComponent<Canvas>();
            // HomeController sits on the home canvas root, and its fields are filled further down
            // once the parts exist.
            var home = homeCanvasObject.AddComponent<HomeController>();

            var homeInputObject = UI("HomeInput", homeCanvasObject.transform, Width, Height);
            // The tag is a plain string, and a lookup by tag for exactly "HomeInputController"
            // finds this object.
            homeInputObject.tag = "HomeInputController";
            var homeInput = homeInputObject.AddComponent<HomeInputController>();

            var selector = UI("StageSelector", homeCanvasObject.transform, Width, 200f).AddComponent<StageSelector>();
            selector.stageNoText = TextObject("StageNoText", selector.transform, "STAGE 001");
            // At the console, "type StageNoInput 12" sets this field's text to "12" and then
            // invokes its onEndEdit with "12" inside one stepped frame.
            selector.stageNoInputField = UI("StageNoInput", selector.transform, 160f, 60f).AddComponent<InputField>();
            // Prev and Next are each wired to their own home input handler.
            selector.prevButton = ButtonObject("PrevButton", selector.transform, homeInput.OnTapPrevButton);
            selector.nextButton = ButtonObject("NextButton", selector.transform, homeInput.OnTapNextButton);
            // FadeText starts fully transparent, so the console screen lists this line as "text
            // ClearedText: … (alpha 0.00)" until it is faded in.
            selector.clearedText = FadeText("ClearedText", selector.transform, "クリア済み");

            var stageText = UI("StageText", homeCanvasObject.transform, 200f, 60f).AddComponent<StageText>();
            TextObject("ClearedStagesText", stageText.transform, "000/050");

            var tapToStart = UI("TapToStart", homeCanvasObject.transform, 400f, 120f).AddComponent<TapToStartText>();
            tapToStart.text = FadeText("TapToStartText", tapToStart.transform, "タップでスタート");
            var finger = UI("Finger", tapToStart.transform, 60f, 60f);
            finger.AddComponent<Image>();
            tapToStart.finger = finger;

            // References are kept only for the start and sound buttons. The other home buttons are
            // reached only through their click listeners.
            var startButton = ButtonObject("StartButton", homeCanvasObject.transform, homeInput.OnTapStartButton);
            var soundButton = ButtonObject("SoundButton", homeCanvasObject.transform, homeInput.OnTapSoundButton);
            ButtonObject("ShareButton", homeCanvasObject.transform, homeInput.OnTapShareButton);
            ButtonObject("LeaderboardButton", homeCanvasObject.transform, homeInput.OnTapLeaderboardButton);
            ButtonObject("AchievementButton", homeCanvasObject.transform, homeInput.OnTapAchievementButton);
            ButtonObject("CharacterButton", homeCanvasObject.transform, homeInput.OnTapSelectCharacterButton);
            ButtonObject("DownloadStageButton", homeCanvasObject.transform, homeInput.OnTapDownloadDevStageDataButton);
            ButtonObject("Force49Button", homeCanvasObject.transform, homeInput.OnTapForceComplete49Stages);

            // The balloon controller covers the whole home canvas, Width by Height.
            var balloons = UI("BalloonController", homeCanvasObject.transform, Width, Height).AddComponent<BalloonController>();
            // The text balloon, the button balloon and the native ad balloon are built as prefabs,
            // so the controller receives prefab components, not live objects.
            balloons.textBalloon = TextBalloonPrefab();
            balloons.buttonBalloon = ButtonBalloonPrefab();
            balloons.nativeAdController = NativeAdPrefab();
            balloons.canvas = homeCanvas;
            // The controller gets one named sprite for each balloon kind: campaign, review,
            // character and apps.
            balloons.campaignButtonImage = NewSprite("balloon_campaign");
            balloons.reviewButtonImage = NewSprite("balloon_review");
            balloons.characterButtonImage = NewSprite("balloon_character");
            balloons.appsButtonImage = NewSprite("balloon_apps");
            balloons.inputController = homeInput;
            balloons.DurationTimeShow = 5f;
            balloons.DurationTimeHide = 3f;

            var homeCampaignDialog = CampaignDialogObject(homeCanvasObject.transform, "CampaignDialog");
            // The home dialog is hidden from the start. Because the console only finds active
            // objects, "click CloseButton" answers "button CloseButton is not shown" until the
            // dialog is opened.
            homeCampaignDialog.gameObject.SetActive(false);

            home.homeCanvas = homeCanvas;
            home.balloonController = balloons;
            home.stageSelector = selector;

            homeInput.stageSelector = selector;
            homeInput.campaignDialog = homeCampaignDialog;
            homeInput.balloonController = balloons;
            // soundButtonImages holds the two sound sprites, sound_on first and sound_off second.
            homeInput.soundButtonImages = new[] { NewSprite("sound_on"), NewSprite("sound_off") };
            homeInput.soundButton = soundButton;
            homeInput.stageText = stageText;

            // ---- the game UI canvas ----
            var gameCanvasObject = CanvasObject("GameCanvas");
            var gameInput = UI("GameInput", gameCanvasObject.transform, Width, Height).AddComponent<GameInputController>();
            // The speed field is a child of GameCanvas, not of GameInput. It is set from the
            // console with "type SpeedInput …".
            gameInput.playerSpeedInputField = UI("SpeedInput", gameCanvasObject.transform, 160f, 60f).AddComponent<InputField>();

            var pauseButton = UI("PauseButtonArea", gameCanvasObject.transform, 100f, 100f);
            // The pause button lives inside its own 100 by 100 area, and the controller keeps that
            // area object.
            ButtonObject("PauseButton", pauseButton.transform, gameInput.OnClickPause);

            var pauseObject = UI("Pause", gameCanvasObject.transform, Width, Height);
            // Resume and the pause button both call the same OnClickPause handler.
            ButtonObject("ResumeButton", pauseObject.transform, gameInput.OnClickPause);
            ButtonObject("HomeButton", pauseObject.transform, gameInput.OnClickHome);
            var pauseLayout = UI("PauseLayout", pauseObject.transform, 560f, 400f);
            // The pause panel is hidden only after its children exist. While it is inactive, its
            // buttons fail activeInHierarchy, so the console cannot click them.
            pauseObject.SetActive(false);

            var tutorial = UI("TutorialDialog", gameCanvasObject.transform, 560f, 600f).AddComponent<TutorialDialog>();
            TextObject("TutorialText", tutorial.transform, "タップで向きを変えるにゃ");
            // The tutorial dialog knows the game input controller and starts hidden, just like the
            // pause panel.
            tutorial.inputController = gameInput;
            tutorial.gameObject.SetActive(false);

            // The controller is handed the StageNo container, not the text inside it.
            var stageNoObject = UI("StageNo", gameCanvasObject.transform, 300f, 60f);
            TextObject("GameStageNoText", stageNoObject.transform, "STAGE 001");

            var progress = UI("StageProgress", gameCanvasObject.transform, 500f, 40f).AddComponent<StageProgress>();
            // The progress bar is 500 by 20 and its icon 40 by 40, both inside a 500 by 40 strip.
            progress.progressBarImage = ImageObject("ProgressBar", progress.transform, 500f, 20f);
            progress.progressIcon = ImageObject("ProgressIcon", progress.transform, 40f, 40f);

            var logger = UI("ParameterLogger", gameCanvasObject.transform, Width, 300f).AddComponent<GameParameterLogger>();
            logger.player = player;
            // The log text starts empty, so the screen shows "text ParameterLog: " with nothing
            // after it.
            logger.logText = TextObject("ParameterLog", logger.transform, "");

            // ---- the result canvas ----
            var resultCamera = Obj("ResultCamera").AddComponent<Camera>();
            var resultCanvasObject = CanvasObject("ResultCanvas");
            resultCanvasObject.tag = "ResultCanvas";
            var resultCanvas = resultCanvasObject.GetComponent<Canvas>();
            // The result canvas renders through its own ResultCamera, while the other canvases
            // keep the default render mode.
            resultCanvas.renderMode = RenderMode.ScreenSpaceCamera;
            resultCanvas.worldCamera = resultCamera;

            var resultObject = UI("ResultController", resultCanvasObject.transform, Width, Height);
            resultObject.tag = "ResultController";
            // The result controller sits on a tagged full-size object under the result canvas. Its
            // input controller is a sibling, not a child.
            var result = resultObject.AddComponent<GameResultController>();
            var resultInput = UI("ResultInput", resultCanvasObject.transform, Width, Height).AddComponent<GameResultInputController>();

            var uiArea = UI("ResultUIArea", resultObject.transform, Width, 700f);
            result.resultCatImage = ImageObject("ResultCatImage", uiArea.transform, 300f, 300f);
            result.resultText = TextObject("ResultText", uiArea.transform, "");
            result.stageNoText = TextObject("ResultStageNoText", uiArea.transform, "STAGE 001");
            // BonusText's Text object also gets NextDailyBonusTimeText, and the result controller
            // keeps that component rather than the Text.
            result.bonusText = TextObject("BonusText", uiArea.transform, "").gameObject.AddComponent<NextDailyBonusTimeText>();
            // No children: CleanupEffect destroys every child of the bonus button.
            var bonusButton = ButtonObject("BonusButton", uiArea.transform, null);
            // The button has no click listener of its own. BonusButton is added to the same
            // object, and the input controller below keeps the plain Button.
            result.bonusButton = bonusButton.gameObject.AddComponent<BonusButton>();
            result.bonusButton.bonusEffect = Prefab(ParticleObject("BonusEffect"));
            result.nextButton = ButtonObject("ResultNextButton", uiArea.transform, resultInput.OnTapNextStageButton);
            var shareButton = ButtonObject("ResultShareButton", uiArea.transform, resultInput.OnTapShareButton);

            // There are two result sprites, three next-button sprites, five bonus-button sprites
            // and two result strings, all given in a fixed order.
            result.resultImages = new[] { NewSprite("result_gameover"), NewSprite("result_complete") };
            result.nextButtonImages = new[] { NewSprite("next_retry"), NewSprite("next_stage"), NewSprite("next_home") };
            result.bonusButtonImages = new[] { NewSprite("bonus_prize"), NewSprite("bonus_coin"), NewSprite("bonus_movie"), NewSprite("bonus_review"), NewSprite("bonus_campaign") };
            result.resultTexts = new[] { "ざんねん…また挑戦するにゃ", "クリアだにゃ！" };
            result.resultCanvas = resultCanvas;
            result.canvasUIArea = uiArea;
            result.reviewDialog = ReviewDialogPrefab();
            result.resultInputController = resultInput;
            // The result controller gets the game canvas's Canvas component, which CanvasObject
            // added.
            result.gameCanvas = gameCanvasObject.GetComponent<Canvas>();

            resultInput.resultController = result;
            // resultInput shares the same Next button object that the result controller holds.
            resultInput.nextButton = result.nextButton;
            resultInput.shareButton = shareButton;
            resultInput.bonusButton = bonusButton;

            // ---- the game controller, last: its Start needs the others' Start done ----
            var controllerObject = Obj("GameController");
            controllerObject.tag = "GameController";
            var controller = controllerObject.AddComponent<GameController>();
            controller.player = player;
            controller.stageCreator = stageCreator;
            controller.gameCamera = gameCamera;
            controller.pauseObject = pauseObject;
            controller.pauseLayout = pauseLayout;
            controller.canvas = gameCanvasObject;
            controller.tutorialDialog = tutorial;
            controller.stageNoObject = stageNoObject;
            controller.stageProgress = progress;
            controller.pauseButton = pauseButton;
            controller.homeController = home;
            controller.resultController = result;

            // These back-references can only be set here, after the GameController exists. It is
            // made last so that its Start runs after the others' Start.
            player.gameController = controller;
            player.inputController = gameInput;
            devStageLoader.gameController = controller;
            selector.gameController = controller;
            homeInput.gameController = controller;
            gameInput.gameController = controller;
            result.gameController = controller;
            nativeCallback.gameController = controller;
            nativeCallback.gameResultController = result;

            // The result canvas (and its controller) is shown only for a result.
            resultCanvasObject.SetActive(false);
        }

        // ---- prefabs ----

        static T Block<T>(string name) where T : BaseBlock
        {
            // Every block gets the "Block" tag, a unit box collider and a material named after the
            // block. It returns the component so callers can fill in its fields.
            var go = Obj(name);
            go.tag = "Block";
            go.AddComponent<BoxCollider>().size = new Vector3(1f, 1f, 1f);
            go.AddComponent<MeshRenderer>().material = Mat(name);
            return go.AddComponent<T>();
        }

        static GameObject BellPrefab()
        {
            var go = Obj("Bell");
            go.tag = "Bell";
            // The bell is non-kinematic with a half-size box, so physics moves it once spawned.
            go.AddComponent<Rigidbody>().isKinematic = false;
            go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            go.AddComponent<MeshRenderer>().material = Mat("Bell");
            return Prefab(go);
        }

        static GameObject CoinPrefab()
        {
            var go = Obj("Coin");
            var coin = go.AddComponent<Coin>();
            go.AddComponent<Animator>();
            var box = go.AddComponent<BoxCollider>();
            // The coin's collider is a trigger, so it reports overlaps without blocking the cat.
            box.isTrigger = true;
            box.size = new Vector3(0.5f, 0.5f, 0.5f);
            var effect = ParticleObject("CoinGetEffect");
            // CoinGetEffect points at the ParticleSystem on its own object. The effect becomes a
            // prefab before the coin does, so coin.effect holds the prefab.
            effect.AddComponent<CoinGetEffect>().star = effect.GetComponent<ParticleSystem>();
            coin.effect = Prefab(effect);
            return Prefab(go);
        }

        /// <summary>
        /// This returns a plain object, not a prefab, so callers wrap it in Prefab when they need
        /// one.
        /// </summary>
        static GameObject ParticleObject(string name)
        {
            var go = Obj(name);
            go.AddComponent<ParticleSystem>();
            return go;
        }

        static SpeedEffect SpeedEffectObject(string name, Transform parent)
        {
            var go = Obj(name, parent);
            var effect = go.AddComponent<SpeedEffect>();
            // The effect component and its particle system share one object under the given
            // parent.
            effect.dropParticle = go.AddComponent<ParticleSystem>();
            return effect;
        }

        static BalloonText TextBalloonPrefab()
        {
            var go = UI("BalloonText", null, 400f, 120f);
            // All three balloon prefabs share the "Balloon" tag.
            go.tag = "Balloon";
            go.AddComponent<Image>();
            var balloon = go.AddComponent<BalloonText>();
            balloon.text = TextObject("BalloonMessage", go.transform, "");
            Engine.MakePrefab(go);
            return balloon;
        }

        static BalloonButton ButtonBalloonPrefab()
        {
            var go = UI("BalloonButton", null, 400f, 160f);
            go.tag = "Balloon";
            var image = go.AddComponent<Image>();
            // The balloon button's Image is its target graphic, and no click listener is added
            // here.
            var button = go.AddComponent<Button>();
            button.image = image;
            var balloon = go.AddComponent<BalloonButton>();
            balloon.button = button;
            balloon.text = TextObject("BalloonMessage", go.transform, "");
            Engine.MakePrefab(go);
            return balloon;
        }

        static NativeAdController NativeAdPrefab()
        {
            // The ad view becomes a prefab first, so the balloon's nativeAd field holds the view's
            // prefab object.
            var view = UI("NativeAdView", null, 600f, 200f);
            view.AddComponent<NendAdNativeView>();
            Engine.MakePrefab(view);

            var go = UI("NativeAdBalloon", null, 600f, 200f);
            go.tag = "Balloon";
            go.AddComponent<NendAdNative>();
            var controller = go.AddComponent<NativeAdController>();
            controller.nativeAd = view;
            Engine.MakePrefab(go);
            return controller;
        }

        static ReviewDialog ReviewDialogPrefab()
        {
            var go = UI("ReviewDialog", null, 560f, 600f);
            var dialog = go.AddComponent<ReviewDialog>();
            TextObject("ReviewText", go.transform, "レビューしてくれるとうれしいにゃ");
            // ReviewDialog.Awake wires these buttons itself.
            dialog.okButton = ButtonObject("ReviewOkButton", go.transform, null);
            // All three buttons are built with null listeners.
            dialog.noButton = ButtonObject("ReviewNoButton", go.transform, null);
            dialog.laterButton = ButtonObject("ReviewLaterButton", go.transform, null);
            Engine.MakePrefab(go);
            return dialog;
        }

        // The home dialog (parent = the home canvas) and the result's prefab (parent null) alike.
        static CampaignDialog CampaignDialogObject(Transform parent, string name)
        {
            var go = UI(name, parent, 560f, 700f);
            // The entry and close buttons call the dialog's own handlers. Only the entry button is
            // kept, as a GameObject, and the close button is reached only through its listener.
            var dialog = go.AddComponent<CampaignDialog>();
            dialog.campaignText = TextObject("CampaignText", go.transform, "");
            dialog.entryButton = ButtonObject("EntryButton", go.transform, dialog.OnTapEntryButton).gameObject;
            ButtonObject("CloseButton", go.transform, dialog.OnTapCloseButton);
            return dialog;
        }

        // ---- small builders ----

        static GameObject Obj(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            // Passing false to SetParent keeps the local transform as built (zero position,
            // identity rotation, unit scale) instead of keeping a world position. With no parent,
            // the object stays at the root.
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        static GameObject Prefab(GameObject go)
        {
            // This returns whatever MakePrefab returns, and callers use that result instead of the
            // object they passed in.
            return Engine.MakePrefab(go);
        }

        internal static GameObject UI(string name, Transform parent, float width, float height)
        {
            var go = new GameObject(name);
            // The size is set on the RectTransform before parenting. Parenting with false keeps
            // that size and the zero anchored position.
            var rect = go.AddComponent<RectTransform>();
            rect.sizeDelta = new Vector2(width, height);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        internal static GameObject CanvasObject(string name)
        {
            var go = UI(name, null, Width, Height);
            go.AddComponent<Canvas>();
            // The scaler's reference resolution equals the canvas size, so each canvas is Width by
            // Height in its own units.
            go.AddComponent<CanvasScaler>().referenceResolution = new Vector2(Width, Height);
            return go;
        }

        internal static Text TextObject(string name, Transform parent, string text, Vector2 position = default)
        {
            var go = UI(name, parent, 400f, 60f);
            // The default position is (0, 0), which puts the text at its anchor. Each text is 400
            // by 60.
            go.GetComponent<RectTransform>().anchoredPosition = position;
            var t = go.AddComponent<Text>();
            t.text = text;
            return t;
        }

        static FadeUI FadeText(string name, Transform parent, string text)
        {
            var t = TextObject(name, parent, text);
            t.color = new Color(1f, 1f, 1f, 0f);  // faded out until its first FadeIn
            var fade = t.gameObject.AddComponent<FadeUI>();
            // The FadeUI drives the same Text, and it is that component, not the Text, that is
            // returned.
            fade.graphic = t;
            return fade;
        }

        static Image ImageObject(string name, Transform parent, float width, float height)
        {
            return UI(name, parent, width, height).AddComponent<Image>();
        }

        internal static Button ButtonObject(string name, Transform parent, UnityAction onClick)
        {
            // Every button is 120 by 120 with an Image as its target graphic. A null onClick
            // leaves it with no listener, as the review and bonus buttons are.
            var go = UI(name, parent, 120f, 120f);
            var image = go.AddComponent<Image>();
            var button = go.AddComponent<Button>();
            button.image = image;
            if (onClick != null) button.onClick.AddListener(onClick);
            return button;
        }

        static Material Mat(string name)
        {
            // Every material uses the Standard shader, and only its name tells one apart from
            // another.
            return new Material(Shader.Find("Standard")) { name = name };
        }

        static Sprite NewSprite(string name)
        {
            // The sprite carries nothing but its name, and that name tells the sprites apart, for
            // example sound_on from sound_off.
            return new Sprite { name = name };
        }

        static AudioClip Clip(string name)
        {
            // Each clip is just a name, so every sound field holds a clip named after that field.
            return new AudioClip { name = name };
        }
    }
}
