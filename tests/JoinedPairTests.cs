using Xunit;

namespace Tests
{
	public class JoinedPairTests
	{
		// judgeDispMsg (BattleDirectionBase.Messages.cs) asks isAllTarget (BattleDirectionBase.Enums.cs), which
		// asks isValid back in the Messages piece: an area skill shows its message only while it has hit one
		// target, a single-target skill always does.
		[Fact]
		public void AreaSkillMessageShowsOnlyForOneHit()
		{
			var direction = new BattleDirectionBase.SkillDirection();
			var roles = new SkillRoleCsvData();
			roles.roles[0] = new SkillRoleCsvData.ROLE { role_target = SKILL_ROLE_TARGET.SELECT };
			direction.role_csvdata = roles;
			direction.skill_csvdata = new SkillCsvData { target = SKILL_TARGET.ENEMY_ALL };

			direction.addTarget(BATTLE5_RESULT_CMD.HP, 0, BATTLE5_MEMBER_TYPE.ENEMY1);
			Assert.True(direction.judgeDispMsg(BATTLE5_RESULT_CMD.HP, 0));

			direction.addTarget(BATTLE5_RESULT_CMD.HP, 0, BATTLE5_MEMBER_TYPE.ENEMY2);
			Assert.False(direction.judgeDispMsg(BATTLE5_RESULT_CMD.HP, 0));

			roles.roles[0].role_target = SKILL_ROLE_TARGET.ENEMY_ALL;
			Assert.False(direction.judgeDispMsg(BATTLE5_RESULT_CMD.HP, 0));

			roles.roles[0].role_target = SKILL_ROLE_TARGET.SELF;
			Assert.True(direction.judgeDispMsg(BATTLE5_RESULT_CMD.HP, 0));
		}
	}
}
