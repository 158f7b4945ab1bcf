/// <summary>
/// An event of type 3 for the finish, with no extra values.
/// </summary>
public class IngameDataFinished : IngameData {
	public IngameDataFinished(float time) : base(time, 3) {
	}
}
