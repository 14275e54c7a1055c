// Stand-in for GoKit's GoEaseType: the eases the game names, plus the default Linear.
public enum GoEaseType
{
	Linear,
	SineIn,
	SineOut,
	SineInOut,
	CircIn,
	CircOut,
	CircInOut,
	ElasticOut
}
