// AIBossCemetery imports this namespace but uses none of its types; it is declared so the import
// resolves.
namespace Data
{
}
