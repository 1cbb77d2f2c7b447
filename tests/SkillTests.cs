// Skills in battle (scene 2), cast as the AI casts them.
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class SkillTests
	{
		[Fact]
		public void ParalyzeLetsGoOfItsTargetThatDiedInItsHands()
		{
			using (TestGame game = TestGame.Battle(1))
			{
				CharacterScript unit = GameModel.CurrentUnit;
				CharacterScript dualklaw = CombatTests.Spawn(game, 1);
				Skill paralyze = dualklaw.GetSkillByNumber(3);
				dualklaw.LevelUpSkill(dualklaw.LearnedSkills.IndexOf(paralyze));
				Transform hand = dualklaw.characterObject.widgetTransforms[0];
				Vector3 rest = hand.localPosition;

				// The Dualklaw grabs the player's unit (as GameModel.PickTarget casts once the target is picked);
				// the unit dies in its hands, and half a second later the hands are back, before the 2 s hold ends.
				paralyze.OnInvoked();
				paralyze.OnPickedTargetUnit(unit);
				GameModel.CastSkill(paralyze);
				game.Play(2, () => unit.ailmentList.Any(ailment => ailment.ailmentNumber == (int)AilmentEnum.Stun));
				Assert.NotEqual(rest, hand.localPosition);
				unit.InflictDamage(unit.CurrentHealth);
				game.Do("wait 0.6");
				Assert.Equal(rest, hand.localPosition);
				Assert.Equal(0, Engine.ExceptionCount);
			}
		}
	}
}
