// The namespace that PlatinumCoin.cs and PatternsPlugin.cs name in a using; they use nothing from it.
namespace Proto30.Common
{
}
