using Midavel;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Strings: the grade text a character shows (PlayerStoryCharacterData.GradeText,
	/// through StringFormatUtil.GetGradeText). The match scene names are checked with the scene loader.
	/// </summary>
	public class StringsTests : GameTest
	{
		static string GradeText(float gradeValue)
		{
			return new PlayerStoryCharacterData(PlayerCharacterType.MARLEE, true, gradeValue).GradeText;
		}

		[Fact]
		public void AGradeShowsMinusPlainOrPlusByItsFractionButDIsBareAndFullAIsAPlus()
		{
			Assert.Equal("C-", GradeText(1.2f));
			Assert.Equal("C", GradeText(1.5f));
			Assert.Equal("C+", GradeText(1.7f));
			Assert.Equal("D", GradeText(0.8f));
			Assert.Equal("A-", GradeText(3f));
			Assert.Equal("A+", GradeText(4f));
		}
	}
}
