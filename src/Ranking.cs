/*
 * Ranking row holding rank, points, nickname, league and battle record.
 */
using BlackSurvival.Model;

public class Ranking
{
	public int rank;

	public int rankPoint;

	public string nickname;

	public League league;

	public BattleRecord battleRecord;
}
