/*
 * Exposes the generic tree base as a sealed, constructible class.
 */
namespace CalvoZo.Tree
{
    public sealed class GenericTree<T> : GenericTreeBase<T>
    {
        public GenericTree()
            : base()
        {
        }
    }
}
