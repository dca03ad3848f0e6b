/*
 * Builds each character from its data through GameManager.InitOneCharacter on a freshly reset
 * engine and checks that camp, tag, shadow, state machine, abilities and hitboxes are wired. It
 * also checks that each boss has a behavior tree where expected and that every ability ID in its
 * list resolves to an ability with a tree.
 */
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class ResourceTests
{
    static Character Build(string name)
    {
        // The reset comes before each build, so every character starts in an empty scene.
        TestUtil.ResetEngine();
        GameManager gameManager = new GameObject("GameManager").AddComponent<GameManager>();
        return gameManager.InitOneCharacter(name);
    }

    [Theory]
    [InlineData("PyroSlime", 0)]
    [InlineData("CryoSlime", 0)]
    [InlineData("HydroSlime", 0)]
    [InlineData("AnemoSlime", 0)]
    [InlineData("ElectroSlime", 0)]
    [InlineData("DendroSlime", 0)]
    [InlineData("Xiangling", 1)]
    [InlineData("Zhongli", 1)]
    [InlineData("Long", 1)]
    [InlineData("LongZhua", 1)]
    [InlineData("LongTou", 1)]
    [InlineData("ZhongliSpeaker", 1)]
    public void EveryCharacterBuildsWithEveryAbilityTree(string name, int camp)
    {
        Character character = Build(name);

        Assert.Equal(name, character.CharacterDataSO.characterName);
        Assert.Equal(camp, character.CharacterInfo.camp);
        Assert.Equal(camp == 0, character.StateMachine != null);
        // Camp 0 gets the Player tag, LongZhua stays Untagged and every other enemy gets Enemy.
        Assert.Equal(camp == 0 ? "Player" : name == "LongZhua" ? "Untagged" : "Enemy", character.gameObject.tag);
        Assert.NotNull(character.transform.Find("Shadow"));
        foreach (AbilityInfo info in character.CharacterDataSO.abilities)
        {
            Ability ability = character.AbilityManager.GetAbilityByID(info.abilityID);
            // The ability holds the very AbilityInfo object from the data asset.
            Assert.Same(info, ability.AbilityInfo);
            Assert.NotNull(ability.AbilityTreeRoot);
            // A hitbox exists only when the data names a hitbox prefab.
            Assert.Equal(info.pfHitbox != null, ability.HitBox != null);
        }
    }

    [Theory]
    [InlineData("Xiangling", new[] { 13, 14, 15, 16, 17, 18, 19, 20, 21, 22 })]
    [InlineData("Zhongli", new[] { 24, 25, 26, 27, 28, 29, 37, 39, 40, 41 })]
    [InlineData("Long", new[] { 30, 31, 32, 33, 34, 35, 36 })]
    [InlineData("LongTou", new[] { 40 })]
    public void EveryIdTheBossCastsResolves(string name, int[] ids)
    {
        Character boss = Build(name);

        // LongTou has no behavior tree, yet its ability 40, which Zhongli also lists, must still
        // resolve.
        Assert.Equal(name != "LongTou", boss.BehaviorTree != null);
        foreach (int id in ids)
        {
            // With ?. a missing ID fails as a null assertion, not an exception.
            Assert.NotNull(boss.AbilityManager.GetAbilityByID(id)?.AbilityTreeRoot);
        }
    }
}
