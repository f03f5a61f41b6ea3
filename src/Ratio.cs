/// <summary>
/// A shape's name and its match score in percent, as PathRecognizer hands them to PathController.
/// </summary>
[System.Serializable]
public class Ratio
{
    public string Name;
    public float value;

    public Ratio(string name, float value)
    {
        Name = name;
        this.value = value;
    }
}
