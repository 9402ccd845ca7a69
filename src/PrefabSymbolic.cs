/// <summary>
/// Marks a component as a prefab symbol: a symbol that stands as a whole prefab.
/// </summary>
public interface PrefabSymbolic
{
}
