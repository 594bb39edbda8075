/*
 * Kinds of ICMP request, stored as a signed byte.
 */
namespace IcmpCore
{
    public enum IcmpPacketReqeustType : sbyte
    {
	Ping = 1,
	TraceRoute = 2
    }
}
