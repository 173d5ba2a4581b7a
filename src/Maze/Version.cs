/*
 * Holds the build number as a compile-time string constant.
 */
namespace Maze
{
	public class Version
	{
		public const string BUILD = "1.1.1195";
	}
}
