/// <summary>
/// Holds three triangle indices; equality and hashing use only submesh and idx, so subTriIdx never
/// affects dictionary lookups.
/// </summary>
public class MUtil_Tri
{
	public int submesh;
	public int subTriIdx; 
	public int idx;

	public MUtil_Tri()
 	{}

	public override bool Equals(object obj)
	{
		if (obj is MUtil_Tri)
		{
			MUtil_Tri a= (MUtil_Tri)obj;
			if (submesh == a.submesh && idx == a.idx)
				return true;
		}
		return false;
	}

	public override int GetHashCode()
	{
		return submesh.GetHashCode() ^ idx.GetHashCode();
	}
}
