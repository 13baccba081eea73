// Stand-in for the OnePF (OpenIAB) plugin: not the real plugin, only its namespace, which the files import and call nothing from.
namespace OnePF
{
}
