/// <summary>
/// Serializable pairing of a numeric code with a Persian alphabet string.
/// </summary>
[System.Serializable]
public class AlphabetModel
{
    public int code;
    public string persianAlphabet;

    public AlphabetModel(int code, string persianAlphabet)
    {
        this.code = code;
        this.persianAlphabet = persianAlphabet;
    }
}
