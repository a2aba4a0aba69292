namespace CompoundDocumentAccess;

/// <summary>
/// Global settings shared by all callers. They are mutable static fields, so a change applies to
/// the whole process.
/// </summary>
public class Config
{
    /// <summary>
    ///     verande kan je verschillende properties per property set in per storage object opslaan.
    ///     Bij filesystems bestaat van iedere entry alleen de system-built property. met STORAGE kunnen dus
    ///     alleen bij de subobjecten eigen PropertySets opgeslagen worden
    /// </summary>

    #region Properties

    /// <summary>De maximale grootte van een byte-array die gebruikt wordt om een ActiveX-control uit te lezen.</summary>
    public static long ByteArraySize = 1048576;

    /// <summary>Optie die bepaalt hoe CommitNested de Commit van eventuele ondergelegen bestanden behandelt.</summary>
    public static int DefaultCommit = 4;

    #endregion
}
