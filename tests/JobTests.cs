/*
 * Drives the main scene through Play as a player would, one feature per test. Each test begins
 * with Play.Start, which captures console output, zeroes the combo and starts a fresh scene. It
 * then feeds down, move, up, key, click and wait commands and reads state back through Find, All
 * and GameObject.Find.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job of jobs.md, each through the main scene driven as a user would.</summary>
public class JobTests
{
    [Fact]
    public void StickMovesTheHeroStepByStepAndOldFootprintsFade()
    {
        Play.Start();
        // Pressing at 200,200, the point Steer also treats as the stick centre, and moving to
        // 300,200 holds the stick toward +x.
        Play.Do("down 200 200", "move 300 200");
        Play.Frames(30);
        float first = Play.HeroAt.x;
        Play.Frames(60);
        // Halving the distance of the next 60 frames gives a figure per 30 frames, comparable to
        // first, which counts from x = 0; a larger second means the hero sped up while held.
        float second = (Play.HeroAt.x - first) / 2;
        Play.Frames(60);
        Play.Do("up");
        // Taken right at release; the five frames after it must still carry the hero forward.
        float released = Play.HeroAt.x;
        Play.Frames(5);

        Assert.True(second > first && Play.HeroAt.x > released, "eases in while held and out after release");
        Assert.True(Play.Printed("Step1") && Play.Printed("Step3"));
        // Walkers are the hero plus the enemies present now; after 160 more frames each must still
        // have exactly one left and one right footprint Animation.
        int walkers = 1 + Play.All<EnemyController>().Length;
        Play.Frames(160);
        string[] prints = Play.All<Animation>().Select(a => a.name).ToArray();
        Assert.Equal(walkers, prints.Count(n => n == "FootPrintL(Clone)"));
        Assert.Equal(walkers, prints.Count(n => n == "FootPrintR(Clone)"));
    }

    [Fact]
    public void EachStickKindPlacesItsBackgroundAsItShould()
    {
        // Each call starts a fresh scene with the given stick kind, notes whether the background
        // shows before any touch, then drags from 500 to 800.
        Vector3 BackgroundAfterDrag(string kind)
        {
            Play.Start(kind);
            Transform background = Play.Find<Joystick>().background;
            bool shownBefore = background.gameObject.activeSelf;
            Play.Do("down 500 300", "move 800 300");
            Assert.Equal(kind == "Fixed", shownBefore);
            return background.position;
        }
        // Fixed stays at 200, Floating sits at the press point 500, and Dynamic ends at 700, 100
        // behind the pointer at 800.
        Assert.Equal(200, BackgroundAfterDrag("Fixed").x);
        Assert.Equal(500, BackgroundAfterDrag("Floating").x);
        Assert.Equal(700, BackgroundAfterDrag("Dynamic").x);

        Play.Start("Variable");
        var variable = Play.Find<VariableJoystick>();
        variable.joystickType = JoystickType.Dynamic;
        Play.Do("down 500 300", "move 800 300");
        Play.Frames(30);
        Assert.Equal(700, variable.background.position.x);
        Assert.Equal("Dynamic", GameObject.Find("StickType").GetComponent<Text>().text);
        Assert.True(GameObject.Find("Ball").transform.position.x > 4.5f, "the ball is pushed by the variable stick");
    }

    [Fact]
    public void AutoAttackSlashesAnEnemyInRangeAndTheArmBarEases()
    {
        Play.Start();
        Play.Do("key Alpha1");
        Assert.Equal("AUTO", Play.Find<PlayerAttack>().AttackType);
        // material makes the renderer's own copy on first use and returns that copy afterwards, so
        // the same object can be sampled every frame.
        Material arm = GameObject.Find("Arm").GetComponent<SpriteRenderer>().material;

        Play.Chase(() => MainGameManager.Instance.KillCount == 1);
        // One sample per frame for 20 frames; more than five distinct values shows the bar moving
        // in small steps rather than jumping.
        float[] bar = Enumerable.Range(0, 20).Select(_ => { Play.Frames(1); return arm.GetFloat("_Progress"); }).ToArray();

        Assert.Equal(1, MainGameManager.Instance.KillCount);
        Assert.True(bar.Distinct().Count() > 5, "the bar moves in small steps");
        Play.Do("click AttackTypeButton");
        Assert.Equal("AUTO", GameObject.Find("AttackTypeButton").GetComponent<Text>().text);
    }

    [Fact]
    public void ASlashThatHitsScoresAndAMissResetsTheCombo()
    {
        Play.Start();
        // SlashNearest walks within 1.6 of the nearest enemy, releases and waits 60 frames; one
        // hit must add 1 to both Score and Combo.
        Play.SlashNearest();
        Assert.Equal(1f, MainGameManager.Score, 3);
        Assert.Equal(1, PlayerMovement.Combo);
        Play.Frames(20);
        Assert.Equal("1", GameObject.Find("ScoreText").GetComponent<Text>().text);

        // Walking toward +z and releasing is expected to miss, which must bring Combo back to 0.
        Play.Do("down 200 200", "move 200 300");
        Play.Frames(60);
        Play.Do("up");
        Play.Frames(30);
        Assert.Equal(0, PlayerMovement.Combo);
    }

    [Fact]
    public void ADroppedWeaponIsEquippedAfterMoreThanEightStepsOnIt()
    {
        Play.Start();
        ItemCtrl weapon = null;
        // Slashes again and again until a weapon is found, since a kill need not drop one.
        while (weapon == null)
        {
            Play.SlashNearest();
            weapon = Play.Find<ItemCtrl>();
        }
        Material equipBar = weapon.EquipProgress.material;
        Play.Do("down 200 200");
        // Steers the held stick toward the weapon until the hero stands within 1.4 of it.
        Play.Until(() => Vector3.Distance(weapon.transform.position, Play.HeroAt) < 1.4f, () => Play.Steer(weapon.transform.position - Play.HeroAt));
        Play.Do("up", "wait 70");
        // Each pass holds, walks ten frames, releases and waits, repeating until the attack prefab
        // is GreatSlash.
        Play.Until(() => Play.Find<PlayerAttack>().AttackPref.name == "GreatSlash", () =>
            Play.Do("down 200 200", "move 200 300", "wait 10", "up", "wait 15"));
        Assert.False(weapon.gameObject.activeSelf);
        Assert.Equal(3.2f, Play.Find<PlayerMovement>().TempStatus.speed);
        Assert.True(equipBar.GetFloat("_Progress") > 0.5f, "the equip bar filled");
    }

    [Fact]
    public void AParryInsideTheWindowKnocksBackLittleAndOpensTheKnockBack()
    {
        Play.Start();
        Play.Do("click ParryTypeButton", "click ParryTypeButton", "click ParryTypeButton");
        Assert.Equal("NOCoolDown", GameObject.Find("ParryTypeButton").GetComponent<Text>().text);
        // The melee enemy's attack prefab; the pool's instance is placed half a unit on -z from
        // the hero so that it hits.
        GameObject enemyAttack = Play.MeleePrefab.GetComponent<EnemyAttack>().AttackPref;

        Play.Do("key Space");
        Play.Frames(10);
        Assert.True(Play.Find<ParryCtrl>().ParryTiming);
        ObjectResourcesManager.Instance.getGameObject(enemyAttack).transform.position = Play.HeroAt - new Vector3(0, 0, 0.5f);
        Play.Frames(2);
        Assert.Equal(0.2f, Time.timeScale);
        Assert.True(GameObject.Find("KnockBack") != null);
        Play.Frames(15);
        Assert.True(GameObject.Find("KnockBack") == null, "ObjectSleep hid it");
        Play.Frames(45);
        // The hero's z after a parried hit has settled, the baseline for the unparried hit below.
        float small = Play.HeroAt.z;

        Play.Start();
        // This attack arrives right after the click, outside the window, and must push the hero
        // more than twice as far.
        Play.Do("click ParryButton");
        ObjectResourcesManager.Instance.getGameObject(enemyAttack).transform.position = Play.HeroAt - new Vector3(0, 0, 0.5f);
        Play.Frames(12);
        Assert.True(Play.HeroAt.z > 2 * small, "outside the window the knock-back is big");
    }

    [Fact]
    public void EnemiesSpawnAroundTheHeroAndKillsRaiseTheLevel()
    {
        Play.Start();
        Play.Frames(2);
        EnemyController first = Play.NearestEnemy();
        Assert.Equal(8, Vector3.Distance(first.transform.position, Play.HeroAt), 3);
        Text label = GameObject.Find("LvText").GetComponent<Text>();
        Assert.Equal(0, label.color.a);

        int kills = 0;
        // Every enemy present is killed each frame until level 3; only the first three are checked
        // as melee clones, because StartsWith with "" always holds. Three kills must give level 2,
        // and eight in all give level 3.
        while (EnemySpawner.getLevel() < 3)
        {
            foreach (EnemyController enemy in Play.All<EnemyController>())
            {
                Assert.StartsWith(kills < 3 ? "Enemy(" : "", enemy.name);
                enemy.DeadCollsion();
                kills++;
            }
            Play.Frames(1);
            if (kills == 3) Assert.Equal(2, EnemySpawner.getLevel());
        }
        Assert.Equal(8, kills);
        Play.Frames(10);
        Assert.True(label.color.a > 0, "the level label fades in");
        // After 300 frames the nearest enemy's speed must equal its base plus three growth steps,
        // to three decimals.
        Play.Frames(300);
        EnemyController grown = Play.NearestEnemy();
        Assert.Equal(grown.BaseStatus.speed + grown.GrowStatus.speed * 3, grown.moveSpeed, 3);
    }

    [Fact]
    public void EnemiesCloseInOnlyWhileTheHeroMovesAndTheArcherShoots()
    {
        Play.Start();
        Play.Frames(2);
        EnemyController enemy = Play.NearestEnemy();
        Vector3 start = enemy.transform.position;
        Play.Frames(60);
        Assert.Equal(start, enemy.transform.position);
        Play.Do("down 200 200", "move 200 100");
        Play.Frames(30);
        Assert.True(Vector3.Distance(enemy.transform.position, Play.HeroAt) < Vector3.Distance(start, Play.HeroAt));

        Play.Start();
        Play.Frames(2);
        // With thresholds 3 and then 5, as RuleTests expects, 3 and then 5 experience reach level
        // 3, where the archer is awaited.
        EnemySpawner.AddEXP(3);
        Play.Frames(2);
        EnemySpawner.AddEXP(5);
        EnemyController archer = null;
        // The condition assigns archer, so it is set when Until returns.
        Play.Until(() => (archer = Play.All<EnemyController>().FirstOrDefault(e => e.name == "Archer(Clone)")) != null);
        Play.Do("down 200 200");
        Play.Until(() => Play.Find<projectile>() != null, () => Play.Steer(archer.transform.position - Play.HeroAt));
        // R before an arrow is loaded must log no exception.
        Play.Do("up", "key R");
        Assert.False(Play.Printed("Exception"), "R before the bow holds an arrow does nothing");
        Transform bow = Play.Find<projectile>().transform;
        // For 20 frames the bow's forward must stay within one degree of the flat direction to the
        // hero.
        float[] aim = Enumerable.Range(0, 20).Select(_ =>
        {
            Play.Frames(1);
            Vector3 toHero = Play.HeroAt - bow.position;
            return Vector3.Angle(bow.forward, new Vector3(toHero.x, 0, toHero.z));
        }).ToArray();
        Assert.True(aim.Max() < 1, "the bow stays turned to the hero");
        // warned needs a frame with an arrow whose line shows but whose collider is off; fired
        // also needs warned, so the warning must come before a collider longer than 1 on z.
        bool warned = false, fired = false;
        Play.Until(() => fired, () =>
        {
            ArrowCtrl arrow = Play.Find<ArrowCtrl>();
            warned |= arrow != null && arrow.GetComponent<LineRenderer>().enabled && !arrow.GetComponent<BoxCollider>().enabled;
            fired |= warned && arrow != null && arrow.GetComponent<BoxCollider>().size.z > 1;
        });
    }

    [Fact]
    public void AKilledEnemySlowsTimeShakesTheCameraAndDropsCoinsThatFlyToTheHero()
    {
        Play.Start();
        Transform camera = GameObject.Find("Main Camera").transform;
        Vector3 offset = camera.position - Play.HeroAt;
        Play.Approach(1.6f);
        Play.Do("up", "wait 3");

        Assert.Equal(1, MainGameManager.Instance.KillCount);
        Assert.Equal(0.2f, Time.timeScale);
        // Slow time and camera shake move the camera off its offset; coins are found as Rigidbody
        // objects named Coin(Clone).
        Assert.NotEqual(offset, camera.position - Play.HeroAt);
        GameObject[] coins = Play.All<Rigidbody>().Select(r => r.gameObject).Where(g => g.name == "Coin(Clone)").ToArray();
        Assert.NotEmpty(coins);
        Vector3 dropped = coins[0].transform.position;
        // Coins must move within 30 frames and all be inactive 150 frames later, when the camera
        // is back on its offset.
        Play.Frames(30);
        Assert.NotEqual(dropped, coins[0].transform.position);
        Play.Frames(150);
        Assert.All(coins, c => Assert.False(c.activeSelf));
        Assert.Equal(offset, camera.position - Play.HeroAt);
    }

    [Fact]
    public void AHitHeroRestartsTheGameCleanAfterAQuarterSecond()
    {
        Play.Start();
        // Holds the current instances; Chase runs until manager compares equal to null, which the
        // test takes as the scene having been loaded again.
        MainGameManager manager = MainGameManager.Instance;
        ObjectResourcesManager pool = ObjectResourcesManager.Instance;
        Play.SlashNearest();
        Assert.True(MainGameManager.Score > 0);
        Play.Chase(() => manager == null);
        Assert.True(manager == null && pool == null, "the scene was loaded again");
        Assert.Equal(0, MainGameManager.Score);
        Assert.Equal(1, EnemySpawner.getLevel());
        Assert.Equal(Vector3.zero, Play.HeroAt);
    }

    [Fact]
    public void TheCameraFollowsAtItsSceneOffset()
    {
        Play.Start();
        Transform camera = GameObject.Find("Main Camera").transform;
        Vector3 offset = camera.position - Play.HeroAt;
        Play.Do("down 200 200", "move 300 300");
        Play.Frames(60);
        Assert.NotEqual(Vector3.zero, Play.HeroAt);
        Assert.Equal(offset, camera.position - Play.HeroAt);
    }

    [Fact]
    public void DebugKeysSlowTimeAndMakeCoins()
    {
        Play.Start();
        // U must keep timeScale at 0.2 through 46 frames and set it back to 1 by frame 50.
        Play.Do("key U");
        Assert.Equal(0.2f, Time.timeScale);
        Play.Frames(46);
        Assert.Equal(0.2f, Time.timeScale);
        Play.Frames(4);
        Assert.Equal(1, Time.timeScale);

        Play.Do("key Y");
        Assert.Contains(Play.All<Rigidbody>(), r => r.name == "Coin(Clone)");
        var coinDrop = Play.Find<CoinDrop>();
        // Thirty Y presses, recording DEBUG_RNDVALUE each time, must reach DropCount_RandomMax at
        // least once.
        int[] rolls = Enumerable.Range(0, 30).Select(_ => { Play.Do("key Y"); return coinDrop.DEBUG_RNDVALUE; }).ToArray();
        Assert.Equal(coinDrop.DropCount_RandomMax, rolls.Max());
    }

    [Fact]
    public void ThePoolTakesBackWhatWentInactiveAndFindsPrefabsByName()
    {
        Play.Start();
        Play.Do("key Y");
        GameObject coin = Play.All<Rigidbody>().First(r => r.name == "Coin(Clone)").gameObject;
        // A coin set inactive is back in the pool after 30 frames, so asking for the name Coin
        // returns that same object.
        coin.SetActive(false);
        Play.Frames(30);
        Assert.Same(coin, ObjectResourcesManager.Instance.getGameObject("Coin"));

        // The 0.5 argument times the object: still active after 25 frames, inactive after 35.
        GameObject timed = ObjectResourcesManager.Instance.getGameObject(Play.WeaponPrefab, 0.5f);
        Play.Frames(25);
        Assert.True(timed.activeSelf);
        Play.Frames(10);
        Assert.False(timed.activeSelf);
    }

    [Fact]
    public void TheLooksFollowTheirSettings()
    {
        Play.Start();
        Play.Frames(30);
        var colors = Play.Find<MaterialColorCtrl>();
        // ParryCooldown's z angle must be 90 times Time.time, to one decimal.
        Assert.Equal(colors.BackColor, colors.BackGMat[0].color);
        Assert.Equal(colors.CharacterColor, colors.CharaObj.material.color);
        Assert.Equal(90 * Time.time, GameObject.Find("ParryCooldown").transform.rotation.eulerAngles.z, 1);

        GameObject weapon = ObjectResourcesManager.Instance.getGameObject(Play.WeaponPrefab);
        var picture = weapon.transform.GetComponentInChildren<itemImageCtrl>();
        Assert.Contains(picture.imagePositions, p => p.sprite == picture.GetComponent<SpriteRenderer>().sprite && p.pos.y == picture.transform.localPosition.y);

        // A slash near an enemy must set Anim1 on the SlashCtrl's Animator one frame after
        // release.
        Play.Approach(1.6f);
        Play.Do("up", "wait 1");
        Assert.True(Play.Find<SlashCtrl>().GetComponent<Animator>().GetBool("Anim1"));
    }
}
