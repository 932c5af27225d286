/// <summary>
/// A list item view that refreshes itself from one value of type T.
/// </summary>
public interface UIListBaseItem<T> {
    void UpdateData(T value);
}
