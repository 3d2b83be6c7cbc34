/*
 * Checks the rules behind the features: weapon stacking and expiry, parry cooldown kinds, drop
 * chance scaling, level thresholds, when a release slashes, rush speed and the level label. Each
 * test starts a fresh scene through Play.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The rules the jobs rest on: their branches and limits.</summary>
public class RuleTests
{
    /// <summary>
    /// Takes a weapon from the pool, sets QuickEquip, puts it on the hero and runs three frames for
    /// the pickup; callers expect it hidden afterwards.
    /// </summary>
    static ItemCtrl QuickWeaponOnTheHero()
    {
        var weapon = ObjectResourcesManager.Instance.getGameObject(Play.WeaponPrefab).GetComponent<ItemCtrl>();
        weapon.QuickEquip = true;
        weapon.transform.position = Play.HeroAt;
        Play.Frames(3);
        return weapon;
    }

    [Fact]
    public void TheSameWeaponStacksToThreeWithItsTiersThenGivesBonusScore()
    {
        Play.Start();
        ItemCtrl prefab = Play.WeaponPrefab.GetComponent<ItemCtrl>();
        // The call goes on the prefab, so pooled copies carry it, pointed at each copy as
        // AddPersistentCall describes.
        prefab.Tier_1_Event.AddPersistentCall(prefab, "setSpeed", 3.4f);
        PlayerAttack attack = Play.Find<PlayerAttack>();
        float[] speeds = Enumerable.Range(0, 3).Select(_ =>
        {
            Assert.False(QuickWeaponOnTheHero().gameObject.activeSelf);
            return Play.Find<PlayerMovement>().TempStatus.speed;
        }).ToArray();
        // The first pickup applies the added 3.4; the second and third must give 3.6 and 4, and a
        // fourth keeps Stack at 3 and pays 10 score.
        Assert.Equal(new[] { 3.4f, 3.6f, 4f }, speeds);
        Assert.Equal(3, attack.Stack);

        float score = MainGameManager.Score;
        QuickWeaponOnTheHero();
        Assert.Equal(3, attack.Stack);
        Assert.Equal(score + 10, MainGameManager.Score);
    }

    [Fact]
    public void AWeaponNobodyStandsOnExpiresAfterTwentyFiveSteps()
    {
        Play.Start();
        GameObject equipped = QuickWeaponOnTheHero().gameObject;
        Play.Frames(10);
        GameObject weapon = ObjectResourcesManager.Instance.getGameObject(Play.WeaponPrefab);
        Assert.Same(equipped, weapon);
        // Moved 30 units toward -z while the stick walks the hero toward +z, so no step lands on
        // it; it must last through step 24 and be gone at 25.
        weapon.transform.position = new Vector3(0, 0, -30);
        Play.Do("down 200 200", "move 200 300");
        Play.Until(() => PlayerMovement.GetPlayerStep() == 24);
        Assert.True(weapon.activeSelf);
        Play.Until(() => PlayerMovement.GetPlayerStep() == 25);
        Assert.False(weapon.activeSelf);
    }

    [Fact]
    public void ParryCooldownsCountStepsOrKills()
    {
        Play.Start();
        Play.Do("click ParryTypeButton", "key Space");
        Assert.Equal("StepCoolDown", GameObject.Find("ParryTypeButton").GetComponent<Text>().text);
        Assert.Null(Play.Find<ParrySilhouetteCtrl>());
        Play.Do("down 200 200", "move 200 100");
        // At step 9 the cooldown bar is between 0.5 and 0.95 and Space still fails; at step 10
        // Space parries.
        Play.Until(() => PlayerMovement.GetPlayerStep() == 9);
        Assert.InRange(Play.Find<ParryCtrl>().CooldownImg.material.GetFloat("_Progress"), 0.5f, 0.95f);
        Play.Do("key Space");
        Assert.Null(Play.Find<ParrySilhouetteCtrl>());
        Play.Until(() => PlayerMovement.GetPlayerStep() == 10);
        Play.Do("key Space");
        Assert.NotNull(Play.Find<ParrySilhouetteCtrl>());

        Play.Start();
        Play.Do("click ParryTypeButton", "click ParryTypeButton");
        // Each frame Space must fail, then the nearest enemy is killed directly, until five kills
        // open the parry.
        Play.Until(() => MainGameManager.Instance.KillCount == 5, () =>
        {
            Play.Do("key Space");
            Assert.Null(Play.Find<ParrySilhouetteCtrl>());
            if (Play.NearestEnemy() is EnemyController enemy) enemy.DeadCollsion();
        });
        Play.Do("key Space");
        Assert.NotNull(Play.Find<ParrySilhouetteCtrl>());
    }

    [Fact]
    public void DropChancesAboveOneAreScaledAndWhatIsLeftBelowOneDropsNothing()
    {
        Play.Start();
        Play.Frames(1);
        EnemyController enemy = Play.NearestEnemy();
        // First seed in 1 to 100 whose first Random.Range(0, 1) roll is above 0.5; reseeding with
        // it replays that roll for the drop.
        int rollAbove = Enumerable.Range(1, 100).First(seed =>
        {
            Random.InitState(seed);
            return Random.Range(0, 1f) > 0.5f;
        });
        Random.InitState(rollAbove);
        enemy.DeadCollsion();
        Assert.Null(Play.Find<ItemCtrl>());

        // Chances of 1 and 1 sum to 2 and are expected to scale to halves, so a roll above 0.5
        // lands on the second entry, the left footprint: no weapon, but an Animation.
        enemy.GetComponent<ItemDrop>().dropItemList = new[]
        {
            new DropItem { DropObject = Play.WeaponPrefab, Chance = 1 },
            new DropItem { DropObject = enemy.LFootObj, Chance = 1 },
        };
        Play.Until(() => enemy.gameObject.activeSelf);
        Random.InitState(rollAbove);
        enemy.DeadCollsion();
        Assert.Null(Play.Find<ItemCtrl>());
        Assert.NotNull(Play.Find<Animation>());
    }

    [Fact]
    public void EachLevelNeedsTheSumOfTheLastTwoThresholdsAndDropsLeftoverExperience()
    {
        Play.Start();
        Play.Frames(2);
        // With thresholds 3, 5 and 8: 4 gives level 2 and the leftover 1 is dropped, so another 4
        // stays short of 5; 1 more reaches level 3, and 8 reaches level 4.
        int[] levels = new[] { 4, 4, 1, 8 }.Select(experience =>
        {
            EnemySpawner.AddEXP(experience);
            Play.Frames(2);
            return EnemySpawner.getLevel();
        }).ToArray();
        Assert.Equal(new[] { 2, 2, 3, 4 }, levels);
    }

    [Fact]
    public void PressUpSlashesOnlyAfterStepsTakenWhileHeld()
    {
        Play.Start();
        Play.Do("down 200 200", "move 200 300", "wait 10", "up", "wait 2");
        Assert.Null(Play.Find<SlashCtrl>());
        Play.Frames(60);
        int before = PlayerMovement.GetPlayerStep();
        Play.Do("down 200 200", "move 200 300");
        // Holds until the step counter passes its old value, then releases, which must slash.
        Play.Until(() => PlayerMovement.GetPlayerStep() > before);
        Play.Do("up", "wait 1");
        Assert.NotNull(Play.Find<SlashCtrl>());
    }

    [Fact]
    public void ARushEnemySpeedsUpNearTheHeroAndStopsRushingWhenStopped()
    {
        Play.Start();
        Play.Frames(2);
        EnemySpawner.AddEXP(3);
        RushEnemy rush = null;
        Play.Until(() => (rush = Play.Find<RushEnemy>()) != null);
        float baseSpeed = rush.moveSpeed;
        Play.Do("down 200 200");
        // Steers at the rush enemy until it speeds up; it must then be within half RushRange at
        // base times RushSpeedBonus, and steering on must bring its speed back to base.
        Play.Until(() => rush.moveSpeed > baseSpeed, () => Play.Steer(rush.transform.position - Play.HeroAt));
        Assert.True(Vector3.Distance(rush.transform.position, Play.HeroAt) < rush.RushRange / 2);
        Assert.Equal(baseSpeed * rush.RushSpeedBonus, rush.moveSpeed, 3);
        Play.Until(() => rush.moveSpeed == baseSpeed, () => Play.Steer(rush.transform.position - Play.HeroAt));
    }

    [Fact]
    public void TheLevelLabelShowsWhileTheStickHandleIsOverIt()
    {
        Play.Start();
        Text label = GameObject.Find("LvText").GetComponent<Text>();
        // Holding the handle at 330,200 for 30 frames shows the label above 0.4 alpha; moving it
        // to 200,300 must fade it.
        Play.Do("down 200 200", "move 330 200");
        Play.Frames(30);
        float shown = label.color.a;
        Play.Do("move 200 300");
        Play.Frames(30);
        Assert.True(shown > 0.4f && label.color.a < shown);
    }
}
