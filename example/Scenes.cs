// Builds the two scenes that the engine would load from its scene files (0: the main menu, 1: the main
// scene) in code, from the project's own classes, with blank art: meshes, sprites, clips and materials are
// named placeholders. Each object, name, child order, tag, layer and reference is one that the scripts look
// up or expect set in the inspector.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// Register links scene numbers to builders. BuildMain first makes the shared prefabs, then
    /// calls the builders in an order in which each one has what it reads: fpPoint for the camera,
    /// the QuestManager and herb for the people, the player for the props, and the camera for the
    /// cave.
    /// </summary>
    public static class Scenes
    {
        // Prefabs shared by several builders of scene 1, made anew on each load.
        static GameObject sword, fireStaff, fireball, potion, coin, helmet, burn, crack;

        public static void Register()
        {
            // Number 8 is the layer that the Ground object is put on in BuildMain.
            Host.RegisterLayer("TerrainLayer", 8);
            Host.RegisterScene(0, BuildMenu);
            Host.RegisterScene(1, BuildMain);
        }

        static void BuildMenu()
        {
            GameObject canvas = UI("Canvas", null);
            MainMenuManager menu = canvas.AddComponent<MainMenuManager>();
            foreach (string name in new[] { "Play", "Settings", "Tutorial", "Credits", "Kickstarter", "Quit" })
                Btn(UI(name, canvas), menu, name == "Play" ? "PlayGame" : name);
            menu.keybindingAnimCtrl = UI("KeybindingPanel", canvas).AddComponent<Animator>();
            menu.creditsAnimCtrl = UI("CreditsPanel", canvas).AddComponent<Animator>();
            menu.loadScreen = UI("LoadScreen", canvas);
            menu.loadSlider = UI("LoadSlider", menu.loadScreen).AddComponent<Slider>();
            // The load screen is deactivated after its slider is added, so the slider is inactive
            // in the hierarchy too. Click and hover cannot find it, but show can.
            menu.loadScreen.SetActive(false);
        }

        // The main scene, x east and z north on a 200 x 200 ground whose top is y = 0. The player starts at
        // the origin facing north, the camera rig behind it. Walking at 2 a second (4 running):
        //   items     z = 3, x = -10 .. 10         trader   (0, 8)           worker  (-8, 8), anvil (-10, 12),
        //   chest     (5, -5), food plant (8, -5)  coward   (-4, -8)                  dummy (-6, 13)
        //   house     (-15, 0), door facing east, bed inside at (-16, 1)     wheel   (10, 6)
        //   traps     fire (-4, -20), falling (0, -20), rock (4, -20)        skeletons x 16 .. 24, z 25 .. 35
        //   cave      entrance (37.5, -6), boss area past z = -15, sharp rock (37.5, -21), cyclops (37.5, -30)
        static void BuildMain()
        {
            // Tilted 50 degrees down and turned 30 degrees about y.
            Obj("Directional Light", null, 0, 10, 0).transform.rotation = Quaternion.Euler(50, -30, 0);
            // A box 1 high centred at y = -0.5 spans y -1 to 0, which gives the ground top at y =
            // 0 named above.
            GameObject ground = Obj("Ground", null, 0, -0.5f, 0);
            ground.tag = "Ground";
            ground.layer = 8;
            Box(ground, 0, new Vector3(200, 1, 200));
            Obj("PlayerPointMesh", Obj("PlayerPoint", null));

            // burn and crack are made before fireball, because Projectile reads burn. fireball is
            // made before fireStaff, which takes it.
            burn = Particles("BurnPS");
            crack = Particles("CrackPS");
            // A null parent makes each helper register the item as a prefab at the origin, so
            // these fields hold prefabs rather than scene items.
            sword = Sword(null, 0);
            fireball = Projectile("Fireball", 15, 1.5f);
            fireStaff = Staff("FireStaff", null, 0, 7, fireball, 20).gameObject;
            potion = Potion(null, 0);
            coin = Coin(null, 0);
            helmet = Armour("Helmet", null, 0, 4, 2, 1);

            GameObject player = BuildPlayer(out GameObject fpPoint);
            GameObject cam = BuildCamera(fpPoint);
            QuestManager quests = BuildCanvas();
            BuildItems(out Scr_IngridientItem herb);
            BuildPeople(quests, herb);
            BuildProps(player);
            BuildCave(cam);
        }

        static GameObject BuildPlayer(out GameObject fpPoint)
        {
            // The soul is a prefab with the same body and box as the player: mass 50 with gravity,
            // and a 1.2-high box centred at 0.6, so its bottom sits at its own y = 0.
            GameObject soul = Host.Prefab(Obj("PlayerSoul", null));
            soul.tag = "PlayerSoul";
            Body(soul, 50, true);
            Box(soul, 0.6f, new Vector3(0.6f, 1.2f, 0.6f));
            // Speeds takes a Scr_PlayerCtrl, so the soul's controller gets the same speeds. It is
            // disabled in the prefab.
            Speeds(soul.AddComponent<Scr_PlayerSoulCtrl>()).enabled = false;
            soul.AddComponent<Scr_PlayerAnimator>();
            Scr_SoulSpawner spawner = soul.AddComponent<Scr_SoulSpawner>();
            // Each of the three spawner prefabs gets a named placeholder mesh and material. The
            // reaper also gets its AI and an Animator.
            spawner.hellDoors = Look(Host.Prefab(Obj("HellDoors", null)));
            spawner.heavenDoors = Look(Host.Prefab(Obj("HeavenDoors", null)));
            spawner.reaper = Look(Host.Prefab(Obj("Reaper", null)));
            spawner.reaper.AddComponent<Scr_Reaper_AI>();
            spawner.reaper.AddComponent<Animator>();
            Obj("SoulMesh", soul).AddComponent<Animator>();

            GameObject player = Obj("Player", null);
            player.tag = "Player";
            Body(player, 50, true);
            Box(player, 0.6f, new Vector3(0.6f, 1.2f, 0.6f));
            Speeds(player.AddComponent<Scr_PlayerCtrl>());
            player.AddComponent<Scr_PlayerAnimator>();
            // Stats in the order id, max health, attack, defence: id 0, 100 health, attack 5 and
            // defence 0.
            Scr_LittleKnightStats stats = Stats<Scr_LittleKnightStats>(player, 0, 100, 5, 0);
            stats.soul = soul;
            stats.money = 20;
            stats.strength = 10;
            Scr_Inventory inventory = player.AddComponent<Scr_Inventory>();

            // The bone tree is Hips at y 0.9 with Head 0.6 above it, at 1.5, and the hands at x
            // ±0.35, y 1.0 and z 0.2. The bones array lists hips, head, right hand and left hand
            // in that order.
            GameObject mesh = Obj("LittleKnight", player);
            mesh.AddComponent<Animator>();
            SkinnedMeshRenderer body = Obj("Body", mesh).AddComponent<SkinnedMeshRenderer>();
            Cloth(Obj("Tunic", mesh));
            GameObject hips = Obj("Hips", mesh, 0, 0.9f, 0);
            GameObject head = Obj("Head", hips, 0, 0.6f, 0);
            GameObject handR = Obj("HandR", hips, 0.35f, 0.1f, 0.2f);
            GameObject handL = Obj("HandL", hips, -0.35f, 0.1f, 0.2f);
            body.sharedMesh = new Mesh("LittleKnight");
            body.bones = new[] { hips.transform, head.transform, handR.transform, handL.transform };
            body.rootBone = hips.transform;
            inventory.rightHandHolder = Obj("RightHandHolder", handR);
            inventory.leftHandHolder = Obj("LeftHandHolder", handL);
            // The back holder is 0.2 behind the hips and 0.3 up. The belt holder is 0.25 to the
            // right and 0.1 down.
            inventory.backHolder = Obj("BackHolder", hips, 0, 0.3f, -0.2f);
            inventory.beltHolder = Obj("BeltHolder", hips, 0.25f, -0.1f, 0);
            // Below the head, so it lies at (0, 1.6, 0.2) from the player, the point the camera
            // rig gets as fpPoint.
            fpPoint = Obj("FPPoint", head, 0, 0.1f, 0.2f);
            return player;
        }

        static Scr_PlayerCtrl Speeds(Scr_PlayerCtrl ctrl)
        {
            // The player and the soul share these values: moveSpeed, runSpeed and maxSpeed are all
            // 2, the speed when blocking is 1, and stamina and mana are 100.
            ctrl.moveSpeed = 2;
            ctrl.runSpeed = 2;
            ctrl.blockMoveSpeed = 1;
            ctrl.rotateSpeed = 10;
            ctrl.maxSpeed = 2;
            ctrl.stamina = 100;
            ctrl.mana = 100;
            return ctrl;
        }

        static GameObject BuildCamera(GameObject fpPoint)
        {
            GameObject rig = Obj("CameraPoint", null);
            Scr_CameraPoint point = rig.AddComponent<Scr_CameraPoint>();
            // The camera child is placed at the same (0, 4, -5) as camOffset, 4 up and 5 south of
            // the rig.
            point.camOffset = new Vector3(0, 4, -5);
            point.fpPoint = fpPoint;
            point.defaultAudio = new AudioClip("MainTheme");
            // The rig's AudioSource gets the same clip object as defaultAudio.
            rig.AddComponent<AudioSource>().clip = point.defaultAudio;
            GameObject cam = Obj("Main Camera", rig, 0, 4, -5);
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            return cam;
        }

        static QuestManager BuildCanvas()
        {
            GameObject canvas = UI("Canvas", null);
            // All six managers sit on the one Canvas object, so each can get the others as
            // components of the same object.
            CanvasManager manager = canvas.AddComponent<CanvasManager>();
            InventoryPanel inventory = canvas.AddComponent<InventoryPanel>();
            EquipmentPanel equipment = canvas.AddComponent<EquipmentPanel>();
            Scr_DialogueSystemManager dialogue = canvas.AddComponent<Scr_DialogueSystemManager>();
            ShopManager shop = canvas.AddComponent<ShopManager>();
            QuestManager quests = canvas.AddComponent<QuestManager>();

            GameObject hud = UI("HUD", canvas);
            // The names are kept exactly as written, including their spelling.
            foreach (string name in new[] { "HPFill", "StrengthFill", "WeigthFill" })
                Img(name, hud);
            Txt("StrengthTxt", hud);
            Txt("WeigthTxt", hud);
            UI("StaminaSlider", hud).AddComponent<Slider>();
            UI("ManaSlider", hud).AddComponent<Slider>();

            // The one icon prefab for both panels carries Scr_ItemUIData, the component that
            // Commands' hover and drag look for in a slot or its children.
            GameObject icon = Host.Prefab(UI("ItemIcon", null));
            icon.AddComponent<Image>();
            icon.AddComponent<CanvasGroup>();
            icon.AddComponent<Scr_ItemUIData>();
            inventory.inventoryItemUIPrefab = icon;
            equipment.inventoryItemUIPrefab = icon;
            GameObject bag = UI("InventoryPanel", canvas);
            // Slot1 to Slot5 each call Activate on their own Scr_ItemUISlot. Bin gets a slot but
            // no Button, so it can be a drag target but not clicked.
            for (int i = 1; i <= 5; i++)
            {
                GameObject slot = UI("Slot" + i, bag);
                Btn(slot, slot.AddComponent<Scr_ItemUISlot>(), "Activate");
            }
            UI("Bin", bag).AddComponent<Scr_ItemUISlot>();
            GameObject panel = UI("EquipmentPanel", canvas);
            string[] sides = { "Left", "Right", "Helmet", "Armor" };
            string[] buttons = { "LeftHandItemButton", "RightHandItemButton", "HeadItemButton", "BodyItemButton" };
            // The two arrays pair by index. For example, i = 2 gives HeadItemButton with slotSide
            // "Helmet" and a child HelmetGraphic.
            for (int i = 0; i < 4; i++)
            {
                GameObject button = UI(buttons[i], panel);
                Scr_EQSlot slot = button.AddComponent<Scr_EQSlot>();
                slot.slotSide = sides[i];
                Btn(button, slot, "DropThisItem");
                Img(sides[i] + "Graphic", button);
            }

            GameObject details = UI("ItemDetailsPanel", canvas);
            Txt("ItemName", details);
            Txt("ItemDescription", details);
            Txt("StatsText", UI("StatsPanel", details));
            manager.gameOverPanel = Img("GameOverPanel", canvas);
            // Black with alpha 0, so the panel starts fully transparent.
            manager.gameOverPanel.color = new Color(0, 0, 0, 0);
            Txt("GameOverText", manager.gameOverPanel.gameObject, "Game Over");
            GameObject esc = UI("EscPanel", canvas);
            manager.escPanelAnimCtrl = esc.AddComponent<Animator>();
            foreach (string name in new[] { "Continue", "Keybinding", "BackToManu" })
                Btn(UI(name, esc), manager, name);
            manager.keybindingAnimCtrl = UI("KeybindingPanel", canvas).AddComponent<Animator>();

            GameObject talk = UI("DialoguePanel", canvas);
            talk.AddComponent<AudioSource>();
            Txt("DialogueText", talk);
            Txt("NameText", UI("NamePanel", talk));
            // Shop sits under ButtonsPanel. Next, Accept and Reject call the dialogue manager's
            // methods.
            Btn(UI("Shop", UI("ButtonsPanel", talk)), shop, "OpenWindow");
            Btn(UI("Next", talk), dialogue, "NextDialogue");
            GameObject offer = UI("QuestButtonPanel", talk);
            Btn(UI("Accept", offer), dialogue, "ActivateQuest");
            Btn(UI("Reject", offer), dialogue, "RejectQuest");

            GameObject shopPanel = UI("ShopPanel", canvas);
            UI("ItemsPanel", shopPanel);
            Txt("PlayersMoney", shopPanel);
            Btn(UI("Close", shopPanel), shop, "CloseWindow");
            GameObject buy = Host.Prefab(UI("ShopButton", null));
            // Btn returns the Button, so buttonPrefab is the prefab's Button. Its listener targets
            // that prefab's own ShopPurchaseButton.
            shop.buttonPrefab = Btn(buy, buy.AddComponent<ShopPurchaseButton>(), "Buy");
            Txt("Price", buy);

            GameObject questPanel = UI("QuestPanel", canvas);
            questPanel.AddComponent<Animator>();
            UI("Content", UI("QuestList", questPanel));
            GameObject description = UI("QuestDescription", questPanel);
            Txt("QuestTitle", description, "Quest");
            Txt("DescriptionText", description);
            GameObject aims = UI("QuestAimPanel", questPanel);
            for (int i = 1; i <= 3; i++)
                Img("Aim" + i, aims);
            GameObject questButton = Host.Prefab(UI("QuestButton", null));
            // A null target adds no listener, so quest buttons start with an empty onClick.
            quests.questButton = Btn(questButton, null, null);
            Txt("Title", questButton);
            return quests;
        }

        // Items lie in a row at z = 3 under "Environment", x from -10 to 10, leaving x = 0 free.
        static void BuildItems(out Scr_IngridientItem herb)
        {
            // Items under Environment get z = 3 from Item. Item IDs: sword 1, shield 2, armour 3,
            // helmet 4, potion 5, coin 6, fire staff 7, ice staff 8, herb 9, apple 10.
            GameObject env = Obj("Environment", null);
            Cloth(Obj("Cloth", env, -10, 0, 3));
            // This helmet in the world shares ID 4 with the helmet prefab sold by the trader and
            // worn by the worker.
            Armour("Helmet", env, -8, 4, 2, 1);
            Armour("Armor", env, -6, 3, 4, 4);
            Equipment shield = Item<Equipment>("Shield", env, -4, 2, ItemType.SHIELD, 12, 3, "A round wooden shield.");
            shield.defModifier = 3;
            Sword(env, -2);
            Potion(env, 2);
            Coin(env, 4);
            Staff("FireStaff", env, 6, 7, fireball, 20);
            // The ice staff's bolt does 10 damage with aoe 0 and costs 15 mana. The fire staff
            // uses the shared fireball, with 15 damage and aoe 1.5, at 20 mana.
            Staff("IceStaff", env, 8, 8, Projectile("Icebolt", 10, 0), 15);
            herb = Item<Scr_IngridientItem>("Herb", env, 10, 9, ItemType.CONSUMABLE, 3, 0.2f, "A healing herb the trader asked for.");
        }

        // The trader north of the start, the worker with its anvil and training dummy north-west, the coward
        // south-west, and the skeletons' patrols far to the north-east.
        static void BuildPeople(QuestManager quests, Scr_IngridientItem herb)
        {
            // Npc takes x, z, then yaw. A yaw of 180 turns the trader to face south, toward the
            // start.
            GameObject trader = Npc("Trader", "NPC", 0, 8, 180);
            Interaction_Scr sale = Talker(trader, "Trader", "Welcome, traveller!", "Have a look at my wares.");
            // The shop lists the prefabs, not the items lying in the scene.
            sale.shopListItems = new[] { potion, sword, helmet };
            sale.isSelling = true;
            sale.audioClip = new AudioClip("TraderGreeting");
            // 0 is the ID of the quest built at the end of this method.
            sale.npcQuestsID.Add(0);
            trader.AddComponent<Scr_AI_NPC>();
            Stats<Scr_NPCStats>(trader, 1, 100, 5, 0).Immortal = true;
            GameObject bubble = Obj("BubbleCanvas", trader, 0, 2.3f, 0);
            // The bubble canvas sits 2.3 above the trader, and the text is a child of the Bubble
            // image.
            Txt("Text", Img("Bubble", bubble).gameObject);
            Scr_BubbleSpeech speech = trader.AddComponent<Scr_BubbleSpeech>();
            speech.canvas = bubble;
            speech.dialogues = new[] { "Fresh potions!", "Fine swords for sale!" };

            GameObject anvil = Look(Obj("Anvil", null, -10, 0, 12));
            Box(anvil, 0.4f, new Vector3(1, 0.8f, 0.6f));
            // The work spot is 1 south of the anvil in its own space, at (-10, 0, 11).
            Scr_NPC_Interactable_Obj forge = Work(anvil, -1, "Approach", "IsHammering");
            forge.objectWorkSound = new AudioClip("Hammer");
            // Turned 180 degrees, so the dummy's spot at local z -0.55 lands north of it, at (-6,
            // 0, 13.55). Its approach animation is the empty string.
            GameObject dummy = Look(Turn(Obj("TrainingDummy", null, -6, 0, 13), 180));
            dummy.tag = "TrainingFacility";
            Box(dummy, 0.75f, new Vector3(0.5f, 1.5f, 0.5f));
            dummy.AddComponent<Animator>();
            Stats<Scr_TrainDummyStats>(dummy, -1, 100, 0, 0);
            Work(dummy, -0.55f, string.Empty, "IsTraining").isTrainingDummie = true;
            GameObject worker = Npc("Worker", "NPC", -8, 8, 0);
            worker.AddComponent<AudioSource>();
            Talker(worker, "Smith", "Busy day at the forge.", "Come back later.");
            Scr_AI_NPC work = worker.AddComponent<Scr_AI_NPC>();
            // The worker's objects are the forge first, then the dummy.
            work.scrInterObj = new[] { forge, dummy.GetComponent<Scr_NPC_Interactable_Obj>() };
            // Both timers start from the values in their *Save fields.
            work.relaxingTime = work.relaxingTimeSave;
            work.workingTime = work.workingTimeSave;
            Stats<Scr_NPCStats>(worker, 2, 50, 5, 0);
            Gear(worker, helmet);

            GameObject coward = Npc("Coward", "NPC", -4, -8, 0);
            Scr_AI_NPC runner = coward.AddComponent<Scr_AI_NPC>();
            runner.isCoward = true;
            // The coward's safe spot is at (-10, 0, -14), south-west of the coward.
            runner.safeSpot = Obj("SafeSpot", null, -10, 0, -14).transform;
            Stats<Scr_NPCStats>(coward, 3, 50, 5, 0).Immortal = true;

            // The patrols' P2 points lie 2 apart (24, 25 and 24, 27): both skeletons wait there from 14 s on, every 24 s.
            Scr_SkeletonStats skeleton = Skeleton("SwordSkeleton", new Vector3(20, 0, 25), new Vector3(-4, 0, 0), sword);
            // StaffSkeleton has P1 at (24, 35) and starts facing north.
            Skeleton("StaffSkeleton", new Vector3(24, 0, 31), new Vector3(0, 0, 4), null, fireStaff);

            // The quest asks for the herb from the item row and for the SwordSkeleton's stats as
            // the enemy.
            Quest quest = new Quest(0, "Herbs for the Trader", "Bring the trader the healing herb and defeat a skeleton.");
            quest.questDialog = Lines("Talk", "Could you bring me the healing herb from the road?", "A skeleton roams in the north-east, too. Defeat it!");
            quest.questThankYouDialog = Lines("Thank", "Thank you, knight!", "Take this potion as a reward.");
            quest.questRewardPrefab = potion;
            quest.itemsToCollect.Add(herb);
            quest.enemiesToKill.Add(skeleton);
            quests.questList.Add(quest);
        }

        // The chest and food plant south-east of the start, the house (with the bed) west, the traps in a row
        // at z = -20, the wheel north-east and the follower beside the start.
        static void BuildProps(GameObject player)
        {
            // The box, 0.8 high and centred at 0.4, sits on the ground.
            GameObject chest = Look(Obj("Chest", null, 5, 0, -5));
            chest.tag = "Destroyable";
            Box(chest, 0.4f, new Vector3(1, 0.8f, 0.6f));
            chest.AddComponent<Animator>();
            // Chest stats: id -1 and 20 health. It drops the coin and potion prefabs.
            Stats<Scr_ChestStat>(chest, -1, 20, 0, 0).drops = new[] { coin, potion };
            // SpawnPoint is on top of the chest at its north edge.
            Obj("SpawnPoint", chest, 0, 0.8f, 0.6f);
            GameObject plant = Look(Obj("FoodPlant", null, 8, 0, -5));
            plant.tag = "Destroyable";
            Box(plant, 0.5f, Vector3.one);
            plant.AddComponent<Animator>();
            Scr_FoodPlantPileStats food = Stats<Scr_FoodPlantPileStats>(plant, -1, 10, 0, 0);
            // The apple is built without a parent at the origin and then made a prefab. Its heal
            // amount, 10, is set on the object Host.Prefab returns.
            food.foodPrefab = Item<Scr_Consumable>("Apple", null, 0, 10, ItemType.CONSUMABLE, 2, 0.2f, "A ripe apple.").gameObject;
            Host.Prefab(food.foodPrefab).GetComponent<Scr_Consumable>().healAmount = 10;
            food.folliage01 = Look(Obj("Foliage1", plant));
            food.folliage02 = Look(Obj("Foliage2", plant));
            food.foodAmount = 3;

            GameObject house = Obj("House", null, -15, 0, 0);
            Look(Obj("Roof", house, 0, 2.5f, 0));
            // The door lies 2 east of the house centre, at (-13, 1, 0). The 90 degree yaw turns
            // its trigger so the box is thin along x.
            GameObject door = Turn(Obj("Door", house, 2, 1, 0), 90);
            door.AddComponent<Scr_IndoorRoofHide>();
            Box(door, 0, new Vector3(0.6f, 2, 1.6f)).isTrigger = true;
            // The wall is 2 south of the house centre, 4 wide, 2 high and centred 1 up.
            Box(Look(Obj("SouthWall", house, 0, 0, -2)), 1, new Vector3(4, 2, 0.2f));
            GameObject bed = Look(Obj("Bed", house, -1, 0, 1));
            // The bed is at (-16, 0, 1). SleepPoint sits on its top, 0.4 up.
            bed.tag = "SaveSpot";
            Box(bed, 0.2f, new Vector3(1, 0.4f, 2));
            Obj("SleepPoint", bed, 0, 0.4f, 0);

            GameObject fire = Look(Obj("FireTrap", null, -4, 0, -20));
            Scr_TriggerTrap trap = fire.AddComponent<Scr_TriggerTrap>();
            // The trap's activation time is 1 and its cool-down 2, with an attack counter of 1.
            trap.activationTime = 1;
            trap.coolDownTime = 2;
            trap.atkCounterSave = 1;
            trap.effectorPS = burn;
            // The capsule, radius 0.8 and centred 0.5 up, is the trigger for stepping on the trap.
            // The flames box starts disabled and the Fire child inactive.
            CapsuleCollider step = fire.AddComponent<CapsuleCollider>();
            step.center = new Vector3(0, 0.5f, 0);
            step.radius = 0.8f;
            step.isTrigger = true;
            BoxCollider flames = Box(fire, 0.5f, new Vector3(1.6f, 1, 1.6f));
            flames.isTrigger = true;
            flames.enabled = false;
            Obj("TriggerPlate", fire).AddComponent<Animator>();
            trap.psPrefab = Obj("Fire", fire);
            trap.psPrefab.AddComponent<ParticleSystem>();
            trap.psPrefab.SetActive(false);
            // The trap sits 3 above the ground. Its reach capsule, 3 high and centred 1.5 down,
            // spans y 0 to 3, from the ground up to the trap.
            FallingTrap(Obj("FallingTrap", null, 0, 3, -20), 20);
            GameObject rock = Look(Obj("FallingRock", null, 4, 0.05f, -20));
            // The rock has mass 20, no gravity and a box 1 wide centred 0.5 up, starting 0.05
            // above the ground.
            Body(rock, 20, false);
            Box(rock, 0.5f, Vector3.one);
            rock.AddComponent<Scr_FallingRocks>().crackPS = crack;

            GameObject wheel = Look(Obj("Wheel", null, 10, 0.5f, 6));
            Body(wheel, 1, false);
            ExampleWheelController spin = wheel.AddComponent<ExampleWheelController>();
            spin.acceleration = 10;
            // The renderer is the MeshRenderer added by Look.
            spin.motionVectorRenderer = wheel.GetComponent<MeshRenderer>();
            GameObject follower = Look(Obj("Follower", null, 2, 0, -2));
            follower.AddComponent<NavMeshAgent>().speed = 3;
            // The follower stands at (2, 0, -2), with an agent speed of 3, and gets the scene's
            // Player.
            follower.AddComponent<test>().player = player;
        }

        static void BuildCave(GameObject cam)
        {
            GameObject cave = Obj("Cave", null, 37.5f, 0, -6);
            Look(Obj("CaveRoof", cave, 0, 6, -10));
            // The cyclops is at local z -24, so it lands at (37.5, 0, -30).
            GameObject boss = Obj("Cyclops", cave, 0, 0, -24);
            Scr_CyclopsBossAI ai = boss.AddComponent<Scr_CyclopsBossAI>();
            // Boss and body-part stats share id 2000 and 60 health.
            Scr_CyclopsStats stats = Stats<Scr_CyclopsStats>(boss, 2000, 60, 0, 0);
            Scr_CameraShake shake = boss.AddComponent<Scr_CameraShake>();
            shake.camTransform = cam.transform;
            // The camera shake targets the main camera and starts disabled.
            shake.enabled = false;
            boss.AddComponent<AudioSource>().clip = new AudioClip("HandSlam");

            GameObject entrance = Obj("CaveEntrance", cave, 0, 1, 0);
            Scr_CaveEntrance enter = entrance.AddComponent<Scr_CaveEntrance>();
            enter.boss = boss;
            enter.audioClip = new AudioClip("CaveTheme");
            // The entrance trigger is 8 wide across the opening, at (37.5, 1, -6).
            Box(entrance, 0, new Vector3(8, 2, 0.6f)).isTrigger = true;
            // The waiting trigger is at world z -15, the edge of the boss area, and 14 wide.
            GameObject area = Obj("CyclopsWaiting", cave, 0, 1, -9);
            Scr_CyclopsWaiting waiting = area.AddComponent<Scr_CyclopsWaiting>();
            waiting.scrAI = ai;
            waiting.clipIn = new AudioClip("BossFight");
            waiting.clipOut = new AudioClip("BossWaiting");
            Box(area, 0, new Vector3(14, 2, 0.6f)).isTrigger = true;

            // The rock is at (37.5, 5, -21). Its trigger box is 2 high and centred 1 up.
            GameObject rock = Look(Obj("SharpRock", cave, 0, 5, -15));
            Box(rock, 1, new Vector3(1, 2, 1)).isTrigger = true;
            ai.scrRock = rock.AddComponent<Scr_CyclopsSharpRock>();
            ai.scrRock.crackPS = crack;
            // The indicator sits on the ground right below the rock. Its transform is also
            // rockSpawnLocation.
            ai.scrRock.indicatorPS = Obj("RockIndicator", cave, 0, 0, -15);
            ai.scrRock.indicatorPS.AddComponent<ParticleSystem>();
            ai.rock = rock;
            ai.rockSpawnLocation = ai.scrRock.indicatorPS.transform;
            ai.rocks = Look(Obj("Rocks", cave, 0, 0, -10));
            ai.rocks.SetActive(false);
            // Rock traps use the falling-trap setup from FallingTrap, with damage 15.
            ai.rockTrapPrefab = FallingTrap(Host.Prefab(Obj("RockTrap", null)), 15);
            ai.entrance = entrance.transform;

            ai.eyeBone = Obj("EyeBone", boss, 0, 8, 0).transform;
            ai.eyeRend = Obj("Eye", ai.eyeBone.gameObject).AddComponent<SkinnedMeshRenderer>();
            ai.eyeRend.sharedMaterial = new Material("Eye");
            ai.eyeAttackColour = Color.red;
            // The arm's local y points at the target (see HandLookAt); it starts pointing north, into the
            // area, and its tip (the IK point) sweeps x 33..42 as WaveAttack turns it about its local z.
            GameObject arm = Obj("ArmBone", boss, 0, 3.5f, 2);
            arm.transform.localRotation = Quaternion.Euler(-90, 180, 0);
            ai.armBone = arm.transform;
            // The arm bone is at (37.5, 3.5, -28). Along its local y, which points north, the
            // forearm lands at z -24.5, the hand at -21.5 and the IK point 0.5 further, at -21.
            Part(Obj("Forearm", arm, 0, 3.5f, 0), stats, ai, 1.2f);
            ai.hand = Part(Obj("Hand", arm, 0, 6.5f, 0), stats, ai, 2);
            ai.hand.AddComponent<Animator>();
            ai.ik = Obj("IK", ai.hand, 0, 0.5f, 0);
            ai.dust = Obj("Dust", ai.hand);
            ai.dust.AddComponent<ParticleSystem>();
            ai.dust.SetActive(false);
        }

        static GameObject Part(GameObject part, Scr_CyclopsStats stats, Scr_CyclopsBossAI ai, float size)
        {
            part.tag = "Monster";
            // The part's box is size wide and deep and half of that high. The hand's box is 2 × 1
            // × 2.
            Box(Look(part), 0, new Vector3(size, size / 2, size));
            // Each part gets the boss's id and health and links back to the boss stats and AI.
            Scr_CyclopsPartsStats parts = Stats<Scr_CyclopsPartsStats>(part, 2000, 60, 0, 0);
            parts.scrStats = stats;
            parts.scrAI = ai;
            return part;
        }

        static GameObject FallingTrap(GameObject go, int damage)
        {
            // The trap's body is kinematic with no gravity, so the trap stays where it is placed.
            Body(Look(go), 1, false).isKinematic = true;
            CapsuleCollider reach = go.AddComponent<CapsuleCollider>();
            reach.center = new Vector3(0, -1.5f, 0);
            reach.height = 3;
            reach.isTrigger = true;
            // A second trigger, 1 × 0.5 × 1, at the trap itself. The trap's renderer is the one
            // added by Look.
            Box(go, 0, new Vector3(1, 0.5f, 1)).isTrigger = true;
            Scr_FallingObjTrap trap = go.AddComponent<Scr_FallingObjTrap>();
            trap.damage = damage;
            trap.fadeCounter = 3;
            trap.meshRend = go.GetComponent<MeshRenderer>();
            trap.crackPS = crack;
            return go;
        }

        // A skeleton starting at pos, patrolling between pos + leg (P1) and pos - leg (P2).
        static Scr_SkeletonStats Skeleton(string name, Vector3 pos, Vector3 leg, params GameObject[] items)
        {
            // The patrol root sits at the start, and its two children come in order P1, then P2.
            GameObject patrol = Obj(name + "Patrol", null, pos.x, 0, pos.z);
            Obj("P1", patrol, leg.x, 0, leg.z);
            Obj("P2", patrol, -leg.x, 0, -leg.z);
            GameObject go = Npc(name, "Enemy", pos.x, pos.z, 0);
            // LookRotation(leg) turns the skeleton toward P1 at the start.
            go.transform.rotation = Quaternion.LookRotation(leg);
            go.GetComponent<NavMeshAgent>().speed = 2;
            // The box is 1.8 high and centred at 0.9. Stats: id 1000, health 10, attack 2.
            Box(go, 0.9f, new Vector3(0.6f, 1.8f, 0.6f));
            go.AddComponent<Scr_AI_Enemy>().patrolPointsManager = patrol.transform;
            Scr_SkeletonStats stats = Stats<Scr_SkeletonStats>(go, 1000, 10, 2, 0);
            Gear(go, items);
            return stats;
        }

        static GameObject Npc(string name, string tag, float x, float z, float yaw)
        {
            GameObject go = Turn(Obj(name, null, x, 0, z), yaw);
            go.tag = tag;
            SkinnedMeshRenderer body = Obj("Body", go).AddComponent<SkinnedMeshRenderer>();
            body.sharedMesh = new Mesh(name);
            body.rootBone = Obj("Hips", go, 0, 0.9f, 0).transform;
            body.bones = new[] { body.rootBone };
            // Only NPC-tagged characters get this capsule, centred 1 up. Skeletons get a box in
            // Skeleton.
            if (tag == "NPC")
                go.AddComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
            go.AddComponent<Animator>();
            go.AddComponent<NavMeshAgent>();
            return go;
        }

        static void Gear(GameObject go, params GameObject[] items)
        {
            Scr_AI_Inventory inventory = go.AddComponent<Scr_AI_Inventory>();
            inventory.rightHandHolder = Obj("RightHandHolder", go, 0.35f, 1, 0.2f);
            inventory.leftHandHolder = Obj("LeftHandHolder", go, -0.35f, 1, 0.2f);
            inventory.EqItems.AddRange(items);
        }

        static Interaction_Scr Talker(GameObject go, string name, params string[] lines)
        {
            Interaction_Scr talk = go.AddComponent<Interaction_Scr>();
            talk.interactableName = name;
            talk.dialogueLines = lines;
            return talk;
        }

        static Scr_NPC_Interactable_Obj Work(GameObject go, float spot, string approach, string loop)
        {
            Scr_NPC_Interactable_Obj obj = go.AddComponent<Scr_NPC_Interactable_Obj>();
            // The spot is a child named after the object, such as "AnvilSpot", at local z = spot.
            obj.npcPosition = Obj(go.name + "Spot", go, 0, 0, spot).transform;
            obj.approachAnim = approach;
            obj.loopWorkAnim = loop;
            return obj;
        }

        static Dialog Lines(string animation, params string[] lines)
        {
            return new Dialog { DialogLines = lines, dialogAnimation = animation };
        }

        // Items: a body and a box for physics, a mesh, and the item script.
        static T Item<T>(string name, GameObject parent, float x, int id, ItemType type, int price, float weight, string about) where T : Scr_Item
        {
            // Only items with a parent get z = 3. Every call without a parent passes x = 0, so
            // those items sit at the origin.
            GameObject go = Obj(name, parent, x, 0, parent == null ? 0 : 3);
            Body(go, 1, true);
            Box(go, 0.2f, new Vector3(0.4f, 0.4f, 0.4f));
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh(name);
            // Armour types get a mesh filter but no MeshRenderer here.
            if (!typeof(Scr_EquipmentArmor).IsAssignableFrom(typeof(T)))
                go.AddComponent<MeshRenderer>().sharedMaterial = new Material(name);
            T item = go.AddComponent<T>();
            item.itemID = id;
            item.itemName = name;
            item.itemDescription = about;
            // Each icon is a sprite named after the item plus "Icon".
            item.icon = new Sprite(name + "Icon");
            item.itemType = type;
            item.price = price;
            item.weightModifier = weight;
            return item;
        }

        // Each sword has one child, the mesh shown while held: Scr_Item.SwapMesh shows it in a hand (the
        // skeleton's copy from the start) and the sword's own mesh under "Environment" or on the ground.
        static GameObject Sword(GameObject parent, float x)
        {
            // The sword has ID 1, price 25, weight 2 and attack 5.
            Scr_EquipementMelee melee = Item<Scr_EquipementMelee>("Sword", parent, x, 1, ItemType.WEAPON, 25, 2, "A short steel sword.");
            melee.atkModifier = 5;
            melee.gameObject.AddComponent<AudioSource>().clip = new AudioClip("SwordHit");
            // The held mesh starts inactive under the sword.
            Look(Obj("SwordHeld", melee.gameObject)).SetActive(false);
            return parent == null ? Host.Prefab(melee.gameObject) : melee.gameObject;
        }

        static Scr_EquipmentRange Staff(string name, GameObject parent, float x, int id, GameObject projectile, float mana)
        {
            // "FireStaff" gives "A staff that casts fire spells.", and "IceStaff" gives "ice".
            Scr_EquipmentRange staff = Item<Scr_EquipmentRange>(name, parent, x, id, ItemType.WEAPON, 30, 1, "A staff that casts " + name.Replace("Staff", "").ToLowerInvariant() + " spells.");
            staff.atkModifier = 2;
            staff.spawnObjectPrefab = projectile;
            staff.manaConsumpt = mana;
            staff.gameObject.AddComponent<AudioSource>().clip = new AudioClip(name + "Cast");
            // The staff in the world is returned as it is. One without a parent is registered as a
            // prefab first, and the caller takes its gameObject.
            if (parent == null)
                Host.Prefab(staff.gameObject);
            return staff;
        }

        static GameObject Potion(GameObject parent, float x)
        {
            // The potion has ID 5, price 5, weight 0.5 and heals 30.
            Scr_Consumable drink = Item<Scr_Consumable>("Potion", parent, x, 5, ItemType.CONSUMABLE, 5, 0.5f, "Heals 30 health.");
            drink.healAmount = 30;
            return parent == null ? Host.Prefab(drink.gameObject) : drink.gameObject;
        }

        static GameObject Coin(GameObject parent, float x)
        {
            // The coin has price 1, weight 0 and a value of 10.
            Scr_Coins money = Item<Scr_Coins>("Coin", parent, x, 6, ItemType.CONSUMABLE, 1, 0, "Ten gold.");
            money.value = 10;
            return parent == null ? Host.Prefab(money.gameObject) : money.gameObject;
        }

        // Armour and cloth get their renderer from their own Awake: a mesh in the world, skinned when worn.
        static void Cloth(GameObject go)
        {
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh(go.name);
            go.AddComponent<Scr_ClothsMeshConvert>().mat = new Material(go.name);
        }

        static GameObject Armour(string name, GameObject parent, float x, int id, int def, float weight)
        {
            // A defence of 2 gives the description "Worn armour: defence +2.".
            Scr_EquipmentArmor armour = Item<Scr_EquipmentArmor>(name, parent, x, id, ItemType.ARMOR, 15, weight, "Worn armour: defence +" + def + ".");
            armour.defModifier = def;
            armour.mat = new Material(name);
            return parent == null ? Host.Prefab(armour.gameObject) : armour.gameObject;
        }

        static GameObject Projectile(string name, int damage, float aoe)
        {
            GameObject go = Host.Prefab(Obj(name, null));
            Body(go, 1, false);
            Box(go, 0, new Vector3(0.3f, 0.3f, 0.3f));
            Obj(name + "PS", go).AddComponent<ParticleSystem>();
            // Only the exact name "Fireball" gets the fireball script. Any other name gets the
            // icebolt one.
            ProjectileSpell spell = name == "Fireball" ? (ProjectileSpell)go.AddComponent<Scr_FireballProjectile>() : go.AddComponent<Scr_IceboltProjectile>();
            spell.speed = 8;
            spell.dmg = damage;
            spell.aoe = aoe;
            // Each projectile gets a new burst prefab, such as "FireballBurst". The fireball
            // shares the burn effect, and others get a new FrostPS.
            spell.afterEffect = Particles(name + "Burst");
            spell.effectorPS = name == "Fireball" ? burn : Particles("FrostPS");
            return go;
        }

        static GameObject Particles(string name)
        {
            GameObject go = Host.Prefab(Obj(name, null));
            go.AddComponent<ParticleSystem>();
            return go;
        }

        static T Stats<T>(GameObject go, int id, int health, int atk, int def) where T : Scr_CharacterStats
        {
            T stats = go.AddComponent<T>();
            stats.characterID = id;
            stats.maxHealth = health;
            // AddToBaseValue is called once each for attack and defence.
            stats.atk.AddToBaseValue(atk);
            stats.def.AddToBaseValue(def);
            return stats;
        }

        static GameObject Obj(string name, GameObject parent, float x = 0, float y = 0, float z = 0)
        {
            var go = new GameObject(name);
            // The parent is set before the local position, so x, y and z are relative to the
            // parent, or to the world when there is none. The rotation starts as identity.
            if (parent != null)
                go.transform.SetParent(parent.transform);
            go.transform.localPosition = new Vector3(x, y, z);
            go.transform.localRotation = Quaternion.identity;
            return go;
        }

        static GameObject Turn(GameObject go, float yaw)
        {
            // Replaces the local rotation with a turn about y, so earlier tilts are lost.
            go.transform.localRotation = Quaternion.Euler(0, yaw, 0);
            return go;
        }

        static GameObject Look(GameObject go)
        {
            // The mesh and the material are both named after the object.
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh(go.name);
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(go.name);
            return go;
        }

        static Rigidbody Body(GameObject go, float mass, bool gravity)
        {
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.mass = mass;
            body.useGravity = gravity;
            return body;
        }

        static BoxCollider Box(GameObject go, float centerY, Vector3 size)
        {
            BoxCollider box = go.AddComponent<BoxCollider>();
            // Only the vertical offset of the centre is set. Its x and z stay 0.
            box.center = new Vector3(0, centerY, 0);
            box.size = size;
            return box;
        }

        static GameObject UI(string name, GameObject parent)
        {
            GameObject go = Obj(name, parent);
            // Every UI object is an Obj at its parent's origin, with a RectTransform added.
            go.AddComponent<RectTransform>();
            return go;
        }

        static Image Img(string name, GameObject parent)
        {
            return UI(name, parent).AddComponent<Image>();
        }

        static Text Txt(string name, GameObject parent, string text = "")
        {
            Text t = UI(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        // A button whose onClick calls target's method, as set in the inspector.
        static Button Btn(GameObject go, Object target, string method)
        {
            // Every button also gets an Image.
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            // Without a target, onClick gets no listener.
            if (target != null)
                button.onClick.AddPersistentListener(target, method);
            return button;
        }
    }
}
