// Stand-in for Unity's UI module (UnityEngine.UI): not the real module, only its namespace, which AdsManager imports and calls nothing from.
namespace UnityEngine.UI
{
}
