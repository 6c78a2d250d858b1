/*
 * Plain monster snapshot holding class, current and maximum health, and drop info.
 */
namespace BlackSurvival.Model
{
	public class MonsterInfomation
	{
		public int monsterClass;

		public float health;

		public float maxHealth;

		public DropItemInfo dropItemInfo;
	}
}
