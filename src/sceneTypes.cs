/// <summary>
/// The seven scenes; their order is the index into uiManager.uiScenes.
/// </summary>
public enum sceneTypes
{
	opening, intro, rankingBoard, selectCat, play, score, setting
}
