/// <summary>
/// The kind of content a cloud recognition result points to.
/// </summary>
public class ReturnType {
	public enum TYPE {
		VIDEO,
		MODEL
	}
}
