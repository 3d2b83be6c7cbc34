/*
 * Builds the Main scene from code. Register hands Host a builder that keeps the chosen stick kind.
 * Build first names the layers and sets the collision matrix, then makes the prefabs, then the
 * scene objects, then the UI. Anything another object refers to is made first, because fields are
 * set to the objects themselves: the arrow before the bow, the weapon and footprints before the
 * enemies, and the knock-back child before the parry that holds it. UI buttons reach the player's
 * scripts only through persistent calls added here, and small helpers make children, colliders,
 * sensors, curves and UI rectangles.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The main scene and its prefabs, built in code as the engine's scene and prefab files would hold
/// them, with the project's layers and collision matrix. The art is blank: placeholder sprites and
/// materials. Screen space is world x,y, from (0, 0) at the bottom left to (1920, 1080).
/// </summary>
public static class MainScene
{
    /// <summary>
    /// The name Build is registered under, and the one Program passes to SceneManager.LoadScene.
    /// </summary>
    public const string Name = "Main";

    /// <summary>
    /// Unity layer indices: 5 is the built-in UI layer and 8 onward are user layers, all within the
    /// 0–31 range the matrix loops cover.
    /// </summary>
    const int UI = 5, Player = 8, Enemy = 9, PlayerAttack = 10, EnemyAttack = 11, EnemyKnockBack = 12,
        PlayerDetect = 13, EnemyDetect = 14, Item = 15, Coin = 16;

    /// <summary>The scene, with the hero's stick of this kind: Fixed, Floating, Dynamic or Variable.</summary>
    public static void Register(string stick) => Host.RegisterScene(Name, () => Build(stick));

    /// <summary>
    /// stick is the prefix of the hero stick's class name and is passed on to Stick.
    /// </summary>
    static void Build(string stick)
    {
        // Names and numbers pair up by index, so both arrays need the same order and length.
        string[] layerNames = { "UI", "Player", "Enemy", "PlayerAttack", "EnemyAttack", "EnemyKnockBack", "PlayerDetect", "EnemyDetect", "Item", "Coin" };
        int[] layers = { UI, Player, Enemy, PlayerAttack, EnemyAttack, EnemyKnockBack, PlayerDetect, EnemyDetect, Item, Coin };
        for (int i = 0; i < layers.Length; i++) Host.SetLayerName(layers[i], layerNames[i]);
        // Every pair of the 32 layers, each layer with itself included, first ignores collisions.
        // Only the pairs turned back on below meet, so two enemies, or the player and a coin,
        // never collide.
        for (int a = 0; a < 32; a++)
            for (int b = 0; b < 32; b++) Physics.IgnoreLayerCollision(a, b);
        // Passing false turns a pair back on. Each attack, knock-back or sensor layer meets only
        // the other side's body, and the player also meets items; no pair includes Coin or UI.
        foreach (var (a, b) in new[] { (Player, EnemyAttack), (Player, EnemyDetect), (Player, Item), (Enemy, PlayerAttack), (Enemy, EnemyKnockBack), (Enemy, PlayerDetect) })
            Physics.IgnoreLayerCollision(a, b, false);

        // Each material is shared by reference, so a colour set on it shows on every renderer
        // using it; progress serves the weapon's two bars and the player's arm.
        Material ground = new Material { name = "Ground" }, character = new Material { name = "Character" },
            enemyLook = new Material { name = "Enemy" }, progress = new Material { name = "Progress" }, arrowLine = new Material { name = "ArrowLine" };

        // Scripts look these up later by path through Resources.Load, which returns what was
        // registered here.
        Host.RegisterResource("GameManager", Host.Prefab("GameManager", typeof(MainGameManager)));
        Host.RegisterResource("ResourcesManager", Host.Prefab("ResourcesManager", typeof(ObjectResourcesManager)));

        // Prefabs
        GameObject footL = Host.Prefab("FootPrintL", typeof(SpriteRenderer), typeof(Animation));
        GameObject footR = Host.Prefab("FootPrintR", typeof(SpriteRenderer), typeof(Animation));
        // GreatSlash is the weapon's bigger, longer attack; Slash is the player's own.
        GameObject slash = SlashPrefab("Slash", 0.3f, new Vector3(2, 1, 2));
        GameObject greatSlash = SlashPrefab("GreatSlash", 0.4f, new Vector3(3, 1, 3));

        GameObject parrySilhouette = Host.Prefab("Parry");
        var silhouette = parrySilhouette.AddComponent<ParrySilhouetteCtrl>();
        silhouette.isAttack = false;
        silhouette.Move2UnitPosition = true;
        // Over the 0.5 s clip, isTiming rises from 0 to 1 by 0.1 s and falls back to 0 by 0.35 s.
        Animate(parrySilhouette, 0.5f, (typeof(ParrySilhouetteCtrl), "isTiming", Keys(0, 0, 0.1f, 1, 0.35f, 0)));

        GameObject enemySlash = Host.Prefab("EnemySlash");
        enemySlash.layer = EnemyAttack;
        // The centre is 1 ahead and the depth 2, so the box spans z 0 to 2 in front of the
        // attacker and is 1.5 wide.
        Box(enemySlash, new Vector3(0, 0, 1), new Vector3(1.5f, 1, 2));
        Animate(enemySlash, 0.5f);
        enemySlash.AddComponent<SilhouetteCtrl>().Move2UnitPosition = true;

        GameObject arrow = Host.Prefab("Arrow");
        arrow.layer = EnemyAttack;
        Box(arrow, Vector3.zero, Vector3.zero).enabled = false;
        arrow.AddComponent<LineRenderer>().sharedMaterial = arrowLine;
        var arrowCtrl = arrow.AddComponent<ArrowCtrl>();
        arrowCtrl.StartW = 0.3f;
        arrowCtrl.Speed = 12;
        arrowCtrl.SpoilerTime = 0.5f;
        arrowCtrl.AttackTime = 0.4f;
        arrowCtrl.AfterImageTime = 0.3f;
        arrowCtrl.LineMat = arrowLine;

        GameObject bow = Host.Prefab("Bow");
        // The bow fires copies of the arrow prefab, which is why the arrow is made first.
        bow.AddComponent<projectile>().ArrowPref = arrow;
        var aim = bow.AddComponent<AimTracePlayer>();
        aim.TraceTime = 0.6f;
        aim.RotationSpeed = 180;
        // In the 1.2 s clip, ReadyTrigger peaks at 0.2 s and is back to 0 at 0.8 s, when
        // ShotTrigger peaks; ShotTrigger is 0 again at 0.9 s.
        Animate(bow, 1.2f, (typeof(projectile), "ReadyTrigger", Keys(0, 0, 0.2f, 1, 0.8f, 0)),
            (typeof(projectile), "ShotTrigger", Keys(0, 0, 0.8f, 1, 0.9f, 0)));
        bow.AddComponent<SilhouetteCtrl>().Move2UnitPosition = true;

        GameObject weapon = Host.Prefab("Weapon");
        // On the Item layer, the weapon meets only the Player layer.
        weapon.layer = Item;
        weapon.AddComponent<SphereCollider>().radius = 0.6f;
        var item = weapon.AddComponent<ItemCtrl>();
        item.speed = 3.2f;
        item.step = 1.2f;
        item.detectRadius = 1.5f;
        item.detectAngle = 100;
        item.OverStackBonusScore = 10;
        item.attackPref = greatSlash;
        item.cooldown = 2;
        item.EquipProgress = Child(weapon, "EquipProgress").AddComponent<SpriteRenderer>();
        item.EquipProgress.sharedMaterial = progress;
        item.LifeProgress = Child(weapon, "LifeProgress").AddComponent<SpriteRenderer>();
        item.LifeProgress.sharedMaterial = progress;
        // Tier_1 has no listeners. Tiers 2 and 3 call setSpeed on this same item with 3.6 and 4,
        // up from its base speed of 3.2.
        item.Tier_1_Event = new UnityEvent();
        item.Tier_2_Event = new UnityEvent();
        item.Tier_2_Event.AddPersistentCall(item, "setSpeed", 3.6f);
        item.Tier_3_Event = new UnityEvent();
        item.Tier_3_Event.AddPersistentCall(item, "setSpeed", 4f);
        GameObject picture = Child(weapon, "Image");
        picture.AddComponent<SpriteRenderer>();
        picture.AddComponent<itemImageCtrl>().imagePositions = new[]
        {
            new ImagePosition { sprite = new Sprite { name = "Sword" }, pos = new Vector3(0, 0.5f, 0) },
            new ImagePosition { sprite = new Sprite { name = "Axe" }, pos = new Vector3(0, 0.6f, 0) },
        };

        // The Coin layer meets no layer, so coins collide with nothing; the drag of 4 slows them
        // quickly.
        GameObject coin = Host.Prefab("Coin", typeof(SpriteRenderer));
        coin.layer = Coin;
        coin.AddComponent<SphereCollider>().radius = 0.2f;
        var coinBody = coin.AddComponent<Rigidbody>();
        coinBody.mass = 0.1f;
        coinBody.drag = 4;

        // Captures footL, footR, weapon and enemyLook, so these must exist before the first call;
        // T picks the controller class that is added.
        GameObject EnemyPrefab<T>(string name, GameObject attack, int cooldown, float speed, float detectRange) where T : EnemyController
        {
            GameObject enemy = Host.Prefab(name);
            enemy.layer = Enemy;
            enemy.AddComponent<SphereCollider>().radius = 0.5f;
            enemy.AddComponent<SpriteRenderer>().sharedMaterial = enemyLook;
            var controller = enemy.AddComponent<T>();
            controller.BaseStatus = new EnemyController.Status { speed = speed, stepRange = 1, detectRange = detectRange };
            controller.GrowStatus = new EnemyController.Status { speed = 0.1f, detectRange = 0.05f };
            controller.LFootObj = footL;
            controller.RFootObj = footR;
            var enemyAttack = enemy.AddComponent<EnemyAttack>();
            enemyAttack.AttackPref = attack;
            enemyAttack.cooldown = cooldown;
            // Every enemy kind drops the weapon prefab with chance 0.5.
            enemy.AddComponent<ItemDrop>().dropItemList = new[] { new DropItem { DropObject = weapon, Chance = 0.5f } };
            // A 360° sensor of radius 1 on EnemyDetect, masked to Player.
            Detector(enemy, EnemyDetect, 360, Player, 1);
            return enemy;
        }
        GameObject melee = EnemyPrefab<EnemyController>("Enemy", enemySlash, 3, 1.5f, 1.5f);
        GameObject rush = EnemyPrefab<RushEnemy>("RushEnemy", enemySlash, 3, 1.2f, 1.5f);
        // EnemyPrefab returns only the object, so the rush settings go on its controller fetched
        // back with GetComponent.
        var rushEnemy = rush.GetComponent<RushEnemy>();
        rushEnemy.RushRange = 8;
        rushEnemy.Cooldown = 4;
        rushEnemy.RushSpeedBonus = 2.5f;
        // The archer attacks with the bow, with cooldown 6, speed 1 and detect range 5, against
        // 1.5 for the other two kinds.
        GameObject archer = EnemyPrefab<EnemyController>("Archer", bow, 6, 1, 5);

        // The scene
        var canvas = new GameObject("Canvas", typeof(RectTransform));
        // The area is 960×540, centred at (480, 270); with Unity's default centre pivot, this is
        // the lower left quarter of the screen.
        Joystick heroStick = Stick(canvas, "Joystick", stick, new Vector3(480, 270, 0));
        // A Variable hero stick is reused for the ball and the StickType label. Otherwise a
        // second, Variable stick covers the lower right quarter, and the cast holds because that
        // Stick call adds a VariableJoystick.
        var variableStick = heroStick as VariableJoystick ?? (VariableJoystick)Stick(canvas, "VariableJoystick", "Variable", new Vector3(1440, 270, 0));

        new GameObject("FootPrintParent");

        var player = new GameObject("Player");
        player.layer = Player;
        player.AddComponent<SphereCollider>().radius = 0.4f;
        var look = player.AddComponent<SpriteRenderer>();
        look.sharedMaterial = character;
        var movement = player.AddComponent<PlayerMovement>();
        movement.LFootObj = footL;
        movement.RFootObj = footR;
        movement.joyStick = heroStick;
        var attackCtrl = player.AddComponent<PlayerAttack>();
        attackCtrl.AttackPref = slash;
        attackCtrl.cooldown = 1;
        // Matches the first text of AttackTypeButton.
        attackCtrl.attackType = "PRESSUP";
        var parry = player.AddComponent<ParryCtrl>();
        parry.AttackPref = parrySilhouette;
        var arm = Child(player, "Arm");
        arm.AddComponent<SpriteRenderer>().sharedMaterial = progress;
        player.AddComponent<CooldownCtrl>().ArmParent = arm.transform;
        // A 90° sensor of radius 1.5 on PlayerDetect, masked to Enemy.
        Detector(player, PlayerDetect, 90, Enemy, 1.5f);
        GameObject knockBack = Child(player, "KnockBack");
        // Child gave it the Player layer; EnemyKnockBack makes it meet enemies only.
        knockBack.layer = EnemyKnockBack;
        knockBack.AddComponent<SphereCollider>().radius = 2;
        knockBack.AddComponent<ObjectSleep>().DelayTick = 12;
        // EnemyController takes the knock-back power from this object's turn around Y.
        knockBack.transform.localRotation = Quaternion.Euler(0, 3, 0);
        // Starts inactive; the parry reaches it through knockBackObject.
        knockBack.SetActive(false);
        parry.knockBackObject = knockBack;

        var camera = new GameObject("Main Camera", typeof(Camera));
        // With a 55° pitch from height 10, the view centre meets y = 0 at z ≈ -7 + 10 / tan 55° ≈
        // 0, where the player starts.
        camera.transform.position = new Vector3(0, 10, -7);
        camera.transform.rotation = Quaternion.Euler(55, 0, 0);
        camera.AddComponent<CamController>().TargetTransform = player.transform;

        var spawner = new GameObject("EnemySpawner").AddComponent<EnemySpawner>();
        // Disabled, so it gets no Update until something enables it.
        spawner.enabled = false;
        spawner.targetTransform = player.transform;
        // enemyAppearLevels and Score are 1 for melee, 2 for rush and 3 for archer; the array
        // order is archer, melee, rush.
        spawner.Enemy = new[]
        {
            new EnemySpawner.EnemyData { EnemyObject = archer, enemyAppearLevels = 3, Score = 3 },
            new EnemySpawner.EnemyData { EnemyObject = melee, enemyAppearLevels = 1, Score = 1 },
            new EnemySpawner.EnemyData { EnemyObject = rush, enemyAppearLevels = 2, Score = 2 },
        };

        var coinDrop = new GameObject("CoinDrop").AddComponent<CoinDrop>();
        coinDrop.DropCount_Min = 1;
        coinDrop.DropCount_Max = 5;
        coinDrop.DropCount_RandomMax = 3;
        coinDrop.WeightPer = 20;
        coinDrop.startWeight = 30;
        coinDrop.coinPref = coin;
        coinDrop.MinDistance = 0.5f;
        coinDrop.MaxDistance = 1.5f;
        coinDrop.MagnetRange = 2;
        coinDrop.LifeTime = 5;

        var colors = new GameObject("MaterialColor").AddComponent<MaterialColorCtrl>();
        colors.BackGMat = new[] { ground };
        colors.BackColor = new Color(0.2f, 0.2f, 0.25f);
        colors.CharaMat = new[] { character };
        // CharaObj is the player's own renderer.
        colors.CharaObj = look;
        colors.CharacterColor = new Color(0.9f, 0.9f, 0.9f);
        colors.EnemyMat = new[] { enemyLook };
        colors.EnemyColor = new Color(0.9f, 0.2f, 0.2f);

        var ball = new GameObject("Ball");
        ball.transform.position = new Vector3(4, 0, 4);
        var ballBody = ball.AddComponent<Rigidbody>();
        ballBody.drag = 2;
        // The ball is steered by variableStick through JoystickPlayerExample, pushing its own
        // Rigidbody.
        var ballCtrl = ball.AddComponent<JoystickPlayerExample>();
        ballCtrl.speed = 10;
        ballCtrl.variableJoystick = variableStick;
        ballCtrl.rb = ballBody;

        // The UI
        Label(canvas, "ScoreText", new Vector3(960, 1000, 0), "0").gameObject.AddComponent<ScoreText>();
        Text level = Label(canvas, "LvText", new Vector3(330, 200, 0), "1");
        // Alpha 0 hides the level number, while its object and its 80×40 2D box stay.
        level.color = new Color(1, 1, 1, 0);
        level.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(80, 40);
        level.gameObject.AddComponent<LvText>();
        Label(canvas, "StickType", new Vector3(1700, 950, 0), "").gameObject.AddComponent<NameSetStickType>().joyStick = variableStick;
        // The first text matches attackCtrl.attackType.
        Button attackType = ButtonUi(canvas, "AttackTypeButton", new Vector3(1700, 850, 0), "PRESSUP");
        // Listeners run in the order added: ChangeType first, then SetTypeName with the button's
        // own Text. GetComponent finds that Text because ButtonUi puts the Button on the label's
        // object.
        attackType.onClick.AddPersistentCall(attackCtrl, "ChangeType");
        attackType.onClick.AddPersistentCall(attackCtrl, "SetTypeName", attackType.GetComponent<Text>());
        ButtonUi(canvas, "ParryButton", new Vector3(1700, 750, 0), "Parry").onClick.AddPersistentCall(parry, "Parry");
        // Same two-step pattern as the attack type button: TypeSwap first, then setTypeName with
        // this button's Text.
        Button parryType = ButtonUi(canvas, "ParryTypeButton", new Vector3(1700, 650, 0), "NOCoolDown");
        parryType.onClick.AddPersistentCall(parry, "TypeSwap");
        parryType.onClick.AddPersistentCall(parry, "setTypeName", parryType.GetComponent<Text>());
        GameObject cooldownIcon = Ui(canvas, "ParryCooldown", new Vector3(1850, 750, 0), new Vector2(80, 80));
        parry.CooldownImg = cooldownIcon.AddComponent<Image>();
        parry.CooldownImg.material = new Material { name = "ParryCooldown" };
        cooldownIcon.AddComponent<CooldownRotation>().RotateSpeed = 90;
    }

    /// <summary>
    /// A layer below zero, the default, copies the parent's; for example, EquipProgress and Image
    /// get Item, and Arm gets Player.
    /// </summary>
    static GameObject Child(GameObject parent, string name, int layer = -1)
    {
        var child = new GameObject(name);
        child.transform.parent = parent.transform;
        child.layer = layer < 0 ? parent.layer : layer;
        return child;
    }

    /// <summary>
    /// Returns the collider so a caller can change it further, as the arrow disables its own.
    /// </summary>
    static BoxCollider Box(GameObject target, Vector3 center, Vector3 size)
    {
        var box = target.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        return box;
    }

    /// <summary>The sensor child that tells an attacker whether a target of the other side is in range.</summary>
    static void Detector(GameObject owner, int layer, float angle, int targetLayer, float radius)
    {
        // The sensor sits on its own layer, so the matrix lets it meet only the other side's body.
        // CollisionLayer is a one-bit mask; for example, Player 8 gives 1 << 8 = 256.
        GameObject sensor = Child(owner, "AttackDetecting", layer);
        sensor.AddComponent<SphereCollider>().radius = radius;
        var detecting = sensor.AddComponent<AttackDetecting>();
        detecting.DetectAngle = angle;
        detecting.CollisionLayer = 1 << targetLayer;
    }

    /// <summary>
    /// Reads time, value pairs. Keys(0, 0, 0.1f, 1, 0.35f, 0) gives keys (0, 0), (0.1, 1) and
    /// (0.35, 0); an odd last number is dropped by the integer division.
    /// </summary>
    static Keyframe[] Keys(params float[] timesAndValues)
    {
        var keys = new Keyframe[timesAndValues.Length / 2];
        for (int i = 0; i < keys.Length; i++) keys[i] = new Keyframe(timesAndValues[2 * i], timesAndValues[2 * i + 1]);
        return keys;
    }

    /// <summary>An Animator whose one clip keys these script fields.</summary>
    static void Animate(GameObject target, float length, params (Type type, string field, Keyframe[] keys)[] curves)
    {
        var clip = new AnimationClip { length = length };
        // The empty path binds each curve to the target itself. With no curves, the clip only sets
        // a length, as for the slashes and the enemy slash.
        foreach (var (type, field, keys) in curves) clip.SetCurve("", type, field, new AnimationCurve(keys));
        target.AddComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { clip } };
    }

    static GameObject SlashPrefab(string name, float length, Vector3 size)
    {
        GameObject slash = Host.Prefab(name);
        slash.layer = PlayerAttack;
        // Centring the box half its depth ahead makes it span z 0 to size.z in front: 0 to 2 for
        // Slash, 0 to 3 for GreatSlash.
        Box(slash, new Vector3(0, 0, size.z / 2), size);
        slash.AddComponent<ScoreChecker>();
        Animate(slash, length);
        slash.AddComponent<SlashCtrl>().isAnim1 = true;
        return slash;
    }

    static GameObject Ui(GameObject parent, string name, Vector3 position, Vector2 size)
    {
        // localPosition is in the parent's space, and the canvas stays at the origin, so a
        // position on it is a screen point in the 1920×1080 frame.
        var ui = new GameObject(name, typeof(RectTransform)) { layer = UI };
        var rect = (RectTransform)ui.transform;
        rect.parent = parent.transform;
        rect.localPosition = position;
        rect.sizeDelta = size;
        return ui;
    }

    static Text Label(GameObject canvas, string name, Vector3 position, string text)
    {
        // Every label is 160×60.
        var label = Ui(canvas, name, position, new Vector2(160, 60)).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button ButtonUi(GameObject canvas, string name, Vector3 position, string text)
        => Label(canvas, name, position, text).gameObject.AddComponent<Button>();

    /// <summary>A stick over the area around this point: its background and handle (with a 2D box) stand at the lower left.</summary>
    static Joystick Stick(GameObject canvas, string name, string kind, Vector3 position)
    {
        // Type.GetType throws on an unknown kind because throwOnError is true; for example,
        // "Fixed" finds FixedJoystick in the Game assembly.
        GameObject area = Ui(canvas, name, position, new Vector2(960, 540));
        var joystick = (Joystick)area.AddComponent(Type.GetType(kind + "Joystick, Game", true));
        // The background sits 280 left of and 70 below the area centre. For the hero's area at
        // (480, 270), it is centred at (200, 200) with radius 100.
        joystick.background = (RectTransform)Ui(area, "Background", new Vector3(-280, -70, 0), new Vector2(200, 200)).transform;
        GameObject handle = Ui(joystick.background.gameObject, "Handle", Vector3.zero, new Vector2(60, 60));
        handle.AddComponent<BoxCollider2D>().size = new Vector2(60, 60);
        joystick.handle = (RectTransform)handle.transform;
        return joystick;
    }
}
