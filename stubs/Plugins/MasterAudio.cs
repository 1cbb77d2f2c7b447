// Stand-in for Master Audio (DarkTonic): only the namespace, so `using DarkTonic.MasterAudio;` compiles; nothing from it is used.
namespace DarkTonic.MasterAudio
{
	/// <summary>Placeholder so the namespace exists.</summary>
	public static class MasterAudio
	{
	}
}
