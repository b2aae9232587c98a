/// <summary>
/// Hands out the elements in a shuffled order: each once before any repeats.
/// </summary>
public class ElementSequence<T>
{
	T[] elements;
	Sequence sequence;
	
	public ElementSequence(T[] elements)
	{
		this.elements = elements;
		sequence = new Sequence(elements.Length);
	}
	
	public T GetNext()
	{
		return elements[sequence.GetNext()];
	}
}
