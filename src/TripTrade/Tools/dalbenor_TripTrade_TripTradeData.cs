using System.Security.Principal;
using dalbenor.Tools;
using Dalbenor.Remoting;
using dalbenor.Tools.Dictionary;

namespace dalbenor.TripTrade.Tools
{
}
