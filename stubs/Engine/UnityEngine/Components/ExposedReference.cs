// Stand-in for Unity's ExposedReference<T> and IExposedPropertyTable: a reference resolved through a table; no scene binds any here, so it resolves to nothing.
namespace UnityEngine
{
    public interface IExposedPropertyTable { }

    public struct ExposedReference<T> where T : Object
    {
        public T Resolve(IExposedPropertyTable resolver) => null;
    }
}
