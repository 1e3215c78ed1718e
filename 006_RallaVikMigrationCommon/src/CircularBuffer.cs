using System.Collections.Generic;

namespace RallaVik.Migration.Common
{
  /// <summary>
  /// Keeps the newest items up to its capacity; the oldest is dropped first.
  /// </summary>
  public class CircularBuffer<T>
  {
    private readonly Queue<T> _items;
    private readonly int _capacity;

    public CircularBuffer(int capacity)
    {
      _capacity = capacity;
      _items = new Queue<T>(capacity);
    }

    public void PushBack(T item)
    {
      lock (_items)
      {
        if (_items.Count == _capacity)
        {
          _items.Dequeue();
        }
        _items.Enqueue(item);
      }
    }

    public T[] ToArray()
    {
      lock (_items)
      {
        return _items.ToArray();
      }
    }
  }
}
