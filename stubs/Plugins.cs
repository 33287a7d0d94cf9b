// Stand-ins for two outside SDKs that AY_AdsUtils imports and does not call: the Facebook SDK for Unity
// and DOTween. Their namespaces are all the file needs to build.
namespace Facebook.Unity
{
}

namespace DG.Tweening
{
}
