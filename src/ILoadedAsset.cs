/*
 * Wraps a read-only list of loaded assets with a Release method for freeing them.
 */
using System.Collections.Generic;

public interface ILoadedAsset<T> {
    IReadOnlyList<T> Result { get; }
    void Release();
}
