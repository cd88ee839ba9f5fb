/*
 * Holds two integers, type and val, for one node.
 */
namespace DQ3SFCPlugin
{
	class HuffmanNode
	{
		public int type;
		public int val;
	}
}
