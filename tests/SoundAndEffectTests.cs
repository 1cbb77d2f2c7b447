/*
 * Starts the menu, then checks two things: the audio lines in the captured log, and
 * ScrollingMultiUVs moving the texture offsets of only the materials whose indices it lists.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>Sound clips and material effects, on the menu that the start loads.</summary>
	public class SoundAndEffectTests
	{
		/// <summary>
		/// Regex.Escape makes the brackets in "[audio]" match as plain text, so this counts exact
		/// occurrences in the log.
		/// </summary>
		static int Count(TestGame game, string text) { return Regex.Matches(game.Log.ToString(), Regex.Escape(text)).Count; }

		[Fact]
		public void TheFireBallAndTheBurningSoundEachPlayTheirOwnClip()
		{
			using (var game = new TestGame().Start().Do("wait 2"))
			{
				SoundManager.PlayClipEnum(SoundClipEnum.fire_ball);
				SoundManager.PlayClipEnum(SoundClipEnum.Fire_Burning);
				game.Do("wait 0.1");
				// Each clip appears exactly once, so neither enum value plays the other's clip.
				Assert.Equal(1, Count(game, "[audio] one-shot fire_ball"));
				Assert.Equal(1, Count(game, "[audio] one-shot Fire_Burning"));
			}
		}

		[Fact]
		public void ScrollingMultiUVsScrollsTheMaterialsItsIndicesName()
		{
			using (var game = new TestGame().Start().Do("wait 2"))
			{
				GameObject strip = new GameObject("Strip");
				// Only texture offsets are read, so materials without a shader are enough.
				Material[] materials = { new Material((Shader)null), new Material((Shader)null) };
				strip.AddComponent<MeshRenderer>().sharedMaterials = materials;
				ScrollingMultiUVs scrolling = strip.AddComponent<ScrollingMultiUVs>();
				// Index 1 is given a rate of 0 on x and 1 on y per second, so after about 1 s its
				// y offset is near 1. The 0.9 bound allows for frame timing, and material 0 must
				// stay at zero.
				scrolling.materialIndices.Add(1);
				scrolling.uvAnimationRates.Add(new Vector2(0, 1));
				game.Do("wait 1");
				Assert.Equal(Vector2.zero, materials[0].mainTextureOffset);
				Assert.True(materials[1].mainTextureOffset.y > 0.9f);
			}
		}
	}
}
