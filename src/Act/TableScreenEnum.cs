/*
 * Screen identifiers for each mode; callers send a value's name, via ToString, to the
 * Android-tagged object.
 */
namespace Act
{
	public enum TableScreenEnum
	{
		ACT_HOME=0,
		ACT_HINT=1,
		ACT_GAME=2,
		ACT_DONE=3,
	}
}

namespace Paper
{
	public enum TableScreenEnum
	{
		PAPER_HOME=0,
		PAPER_SELECT_AGE=1,
		PAPER_GAME=2,
		PAPER_SELECT_PAPER=3,
	}
}

namespace Seltetra
{
	public enum TableScreenEnum
	{
		LAUNCH=0,
	}
}
