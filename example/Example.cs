// The library's short example. Its classes stand in for the Windows Runtime objects that
// implement these interfaces in the real program: Windows is not here to hand them in.
namespace Example
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using Windows.Foundation;
    using Windows.Foundation.Collections;
    using Windows.UI.Xaml.Data;

    /// <summary>
    /// Walks an array by position. _index starts at 0, so a new iterator is already on the first
    /// item, and for an empty array it reports no current item at once. get_Current does no check
    /// of its own and indexes past the end once get_HasCurrent is false, so callers test that
    /// first.
    /// </summary>
    internal sealed class ArrayIterator<T> : IIterator<T>
    {
        private readonly T[] _items;
        private int _index;

        public ArrayIterator(T[] items)
        {
            _items = items;
        }

        public T get_Current()
        {
            return _items[_index];
        }

        public bool get_HasCurrent()
        {
            return _index < _items.Length;
        }

        /// <summary>
        /// Steps forward only while an item is current, so _index stops at _items.Length and later
        /// calls keep returning false. The result is whether the new position holds an item: with
        /// two items, a call at index 1 moves to 2 and returns false.
        /// </summary>
        public bool MoveNext()
        {
            if (get_HasCurrent())
            {
                _index++;
            }
            return get_HasCurrent();
        }

        /// <summary>
        /// Copies as many items as both the buffer and the rest of the array allow, starting at the
        /// current position, and moves past them. With three items and a two-slot buffer it returns
        /// 2, then 1, then 0. After the 1, the buffer's second slot still holds the previous
        /// batch's item, so callers use the returned count to skip it.
        /// </summary>
        public uint GetMany(T[] items)
        {
            int count = Math.Min(items.Length, _items.Length - _index);
            Array.Copy(_items, _index, items, 0, count);
            _index += count;
            return (uint)count;
        }
    }

    /// <summary>
    /// Inside namespace Example this class takes precedence over
    /// System.Collections.Generic.KeyValuePair, so unqualified uses here mean this read-only pair.
    /// </summary>
    internal sealed class KeyValuePair<K, V> : IKeyValuePair<K, V>
    {
        private readonly K _key;
        private readonly V _value;

        public KeyValuePair(K key, V value)
        {
            _key = key;
            _value = value;
        }

        public K get_Key()
        {
            return _key;
        }

        public V get_Value()
        {
            return _value;
        }
    }

    internal sealed class Reference<T> : IReference<T>
    {
        private readonly T _value;

        public Reference(T value)
        {
            _value = value;
        }

        public T get_Value()
        {
            return _value;
        }
    }

    internal sealed class ReferenceArray<T> : IReferenceArray<T>
    {
        private readonly T[] _value;

        public ReferenceArray(T[] value)
        {
            _value = value;
        }

        /// <summary>
        /// Hands out the held array itself, so changes made through it show in later calls.
        /// </summary>
        public T[] get_Value()
        {
            return _value;
        }
    }

    /// <summary>
    /// Passes each ICustomProperty call to reflection on one PropertyInfo. The indexed calls wrap
    /// the single index in a one-element array, so they fit only properties that take exactly one
    /// index, such as a list's indexer.
    /// </summary>
    internal sealed class CustomProperty : ICustomProperty
    {
        private readonly PropertyInfo _property;

        public CustomProperty(PropertyInfo property)
        {
            _property = property;
        }

        public Type get_Type()
        {
            return _property.PropertyType;
        }

        public string get_Name()
        {
            return _property.Name;
        }

        public object GetValue(object target)
        {
            return _property.GetValue(target);
        }

        public void SetValue(object target, object value)
        {
            _property.SetValue(target, value);
        }

        public object GetIndexedValue(object target, object index)
        {
            return _property.GetValue(target, new[] { index });
        }

        public void SetIndexedValue(object target, object value, object index)
        {
            _property.SetValue(target, value, new[] { index });
        }

        public bool get_CanWrite()
        {
            return _property.CanWrite;
        }

        public bool get_CanRead()
        {
            return _property.CanRead;
        }
    }

    internal static class Program
    {
        private static int Main(string[] words)
        {
            // With no words it prints usage and exits with 2, because later steps read errors[0]
            // and words[0].
            if (words.Length == 0)
            {
                Console.Error.WriteLine("usage: dotnet run --project example -- WORD...");
                return 2;
            }

            Exception[] errors = Array.ConvertAll(words, word => new Exception(word));
            // The loop calls this handler by hand; the iterator does not raise it. Because the
            // loop calls it before MoveNext, sender still reports a current item when it prints.
            TypedEventHandler<IIterator<Exception>, Exception> walked =
                (sender, error) => Console.WriteLine("  event: walked " + error.Message + ", has current " + sender.get_HasCurrent());
            IIterator<Exception> iterator = new ArrayIterator<Exception>(errors);
            Console.WriteLine("IIterator<Exception>:");
            for (bool hasCurrent = iterator.get_HasCurrent(); hasCurrent; hasCurrent = iterator.MoveNext())
            {
                Console.WriteLine("  current: " + iterator.get_Current().Message);
                walked(iterator, iterator.get_Current());
            }

            // A second iterator is needed because the first one now stands past its end. With
            // words a b c the loop prints 2: a, b and then 1: c, and stops when GetMany returns 0.
            IIterator<Exception> batches = new ArrayIterator<Exception>(errors);
            Exception[] batch = new Exception[2];
            for (uint count; (count = batches.GetMany(batch)) > 0;)
            {
                Console.WriteLine("GetMany: " + count + ": " + string.Join(", ", Array.ConvertAll(batch[..(int)count], error => error.Message)));
            }

            foreach (string word in words)
            {
                IKeyValuePair<string, int> pair = new KeyValuePair<string, int>(word, word.Length);
                Console.WriteLine("IKeyValuePair<string, int>: " + pair.get_Key() + " = " + pair.get_Value());
            }

            IReferenceArray<object> boxed = new ReferenceArray<object>(Array.ConvertAll(words, word => (object)word));
            IReference<int> length = new Reference<int>(words.Length);
            Console.WriteLine("IReferenceArray<object>: " + string.Join(", ", boxed.get_Value()));
            Console.WriteLine("IReference<int>: " + length.get_Value());

            ICustomProperty source = new CustomProperty(typeof(Exception).GetProperty("Source"));
            source.SetValue(errors[0], "example");
            Console.WriteLine("ICustomProperty " + source.get_Name() + " (" + source.get_Type() + ", read " + source.get_CanRead()
                + ", write " + source.get_CanWrite() + "): " + errors[0].Message + " = " + source.GetValue(errors[0]));
            List<string> list = new List<string>(words);
            ICustomProperty item = new CustomProperty(typeof(List<string>).GetProperty("Item"));
            // The List constructor copied words, so only the list's first entry becomes upper
            // case, not the array's.
            item.SetIndexedValue(list, words[0].ToUpperInvariant(), 0);
            Console.WriteLine("ICustomProperty " + item.get_Name() + "[0]: " + item.GetIndexedValue(list, 0));
            return 0;
        }
    }
}
