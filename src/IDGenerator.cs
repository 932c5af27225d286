/*
 * Hands out small unsigned ids, reusing the lowest released one before growing the counter, and
 * lowers the counter when the highest ids are released.
 */
using System.Collections.Generic;

public class IDGenerator
{
    private readonly List<uint> available = new List<uint>();
    private uint peek = 0;

    public uint NewId()
    {
        if (available.Count > 0)
        {
            var peek = available[0];
            available.RemoveAt(0);
            return peek;
        }
        return this.peek++;
    }

    public void Release(uint id)
    {
        // Releasing the newest id just lowers the counter.
        if (id == this.peek - 1)
        {
            this.peek--;
            return;
        }
        available.Add(id);
        available.Sort();
        // Drops released ids that now sit at the top. Example: with peek 3 and 2 already in the
        // list, releasing 0 removes 2 and leaves peek at 2.
        while (available.Count > 0 && available[available.Count - 1] == this.peek - 1)
        {
            available.RemoveAt(available.Count - 1);
            this.peek--;
        }
    }
}
