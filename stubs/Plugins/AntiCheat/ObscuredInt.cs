// Stand-in for Anti-Cheat Toolkit's ObscuredInt: the value is held plainly.
namespace CodeStage.AntiCheat.ObscuredTypes
{
	public struct ObscuredInt
	{
		int value;

		public static implicit operator ObscuredInt(int value)
		{
			return new ObscuredInt { value = value };
		}

		public static implicit operator int(ObscuredInt o)
		{
			return o.value;
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}
}
