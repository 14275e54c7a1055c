// Stand-in for Unity's UnityEngine.QualitySettings with the Unity 4 QualityLevel view of the current level.
namespace UnityEngine
{
	public static class QualitySettings
	{
		static int level = 5;

		public static void SetQualityLevel(int index)
		{
			level = index;
		}

		public static QualityLevel currentLevel
		{
			get { return (QualityLevel)level; }
			set { level = (int)value; }
		}
	}

	public enum QualityLevel
	{
		Fastest = 0,
		Fast = 1,
		Simple = 2,
		Good = 3,
		Beautiful = 4,
		Fantastic = 5
	}
}
