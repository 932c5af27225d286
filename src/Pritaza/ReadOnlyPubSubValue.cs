/*
 * Wraps a PubSubValue and forwards subscribe, unsubscribe and read calls to it, with no way to set
 * the value; an implicit conversion reads the current value directly.
 */
namespace Pritaza
{
    public class ReadOnlyPubSubValue<T>
    {
        private readonly PubSubValue<T> pubSubValue;

        public ReadOnlyPubSubValue(PubSubValue<T> v)
        {
            pubSubValue = v;
        }

        public void Subscribe(Subscriber<T> sub)
            => pubSubValue.Subscribe(sub);

        public void Unsubscribe(Subscriber<T> sub)
            => pubSubValue.Unsubscribe(sub);

        public T GetValue() => pubSubValue.GetValue();

        public static implicit operator T(ReadOnlyPubSubValue<T> self)
            => self.GetValue();
    }
}
