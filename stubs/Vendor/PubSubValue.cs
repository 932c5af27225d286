// Stand-in for the vendor library Pritaza: PubSubValue, a value that tells its subscribers each time it is set.
using System.Collections.Generic;

namespace Pritaza
{
    public delegate void Subscriber<T>(T value);

    public class PubSubValue<T>
    {
        private T value;
        private readonly List<Subscriber<T>> subscribers = new List<Subscriber<T>>();

        public PubSubValue(T initialValue)
        {
            value = initialValue;
        }

        public T GetValue() => value;

        public void SetValue(T value)
        {
            this.value = value;
            // A snapshot, so a subscriber may unsubscribe itself while being notified.
            foreach (var subscriber in subscribers.ToArray())
            {
                subscriber(value);
            }
        }

        public void Subscribe(Subscriber<T> sub)
        {
            if (sub != null)
            {
                subscribers.Add(sub);
            }
        }

        public void Unsubscribe(Subscriber<T> sub)
        {
            subscribers.Remove(sub);
        }

        public static implicit operator T(PubSubValue<T> self) => self.GetValue();
    }
}
