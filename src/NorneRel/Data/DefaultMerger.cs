/*
 * Uses DataMergerAbstract<T> unchanged, adding no members of its own.
 */
namespace NorneRel.Data
{
    public class DefaultMerger<T> : DataMergerAbstract<T> where T : new()
    {

    }
}
