/// <summary>
/// Stores tutorial progress in t_tutorials as one row per type, with the type also used as the row
/// id. insert only moves a step forward, reset deletes the row, and updateStepWithType sets any
/// step. Every method runs its query on the inherited qr and releases it before returning.
/// </summary>
public class TTutorial : BaseModel
{
	public TTutorial() {}

	/// <summary>
	/// The type of a t_tutorials row. PointB is the first tutorial, whose step goes 1 battle,
	/// 2 home, 3 downloads, 4 done; the others count as done once their row exists.
	/// </summary>
	public static class TYPE
	{
		public const int PointB		= 1;
		public const int Gacha		= 2;
		public const int UnitMenu	= 3;
		public const int Quest		= 4;
	}
	
	public t_tutorials getDataByType(int type)
	{
		qr.Execute("SELECT * FROM t_tutorials WHERE type = ?;", true);
		qr.Bind(type);
		t_tutorials data = qr.Step() ? new t_tutorials(qr) : null;
		qr.Release(true);
		return data;
	}

	/// <summary>
	/// A type with no row reports step 0, which is below any stored step.
	/// </summary>
	public int getStep(int type)
	{
		t_tutorials tutorial = new TTutorial().getDataByType(type);
		return tutorial == null ? 0 : tutorial.step;
	}
	
	public void insert(int type, int step)
	{
		// When a row exists, its step is raised only if it is lower: stored 2 with step 3 becomes
		// 3, while step 1 leaves it at 2.
		if (new TTutorial().getDataByType(type) != null)
		{
			qr.Execute("UPDATE t_tutorials SET step = ? WHERE type = ? AND step < ?;", true);
			qr.Bind(step);
			qr.Bind(type);
			qr.Bind(step);
			qr.Step();
			qr.Release(true);
		}
		else
		{
			qr.Execute("INSERT INTO t_tutorials (id, type, step) VALUES (?, ?, ?);", true);
			// type is bound twice, as id and as type, so each inserted row has id equal to type.
			qr.Bind(type);
			qr.Bind(type);
			qr.Bind(step);
			qr.Step();
			qr.Release(true);
		}
	}
	
	public void reset(int type)
	{
		qr.Execute("DELETE FROM t_tutorials WHERE type = ?;", true);
		qr.Bind(type);
		qr.Step();
		qr.Release(true);
	}
	
	public void updateStepWithType(int type, int step)
	{
		// Unlike insert, this can lower the step, and it does nothing when the type has no row.
		qr.Execute("UPDATE t_tutorials SET step = ? WHERE type = ?;", true);
		qr.Bind(step);
		qr.Bind(type);
		qr.Step();
		qr.Release(true);
	}
}
