/// <summary>
/// One achievement: its id, the text its notification shows, and its progress.
/// </summary>
public class Achievement {
    public string id;
    public string text;
    public int progress;

    public Achievement(string id, string text) {
        this.id = id;
        this.text = text;
    }
}
