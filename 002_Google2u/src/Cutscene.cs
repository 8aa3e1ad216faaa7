/// <summary>
/// Names of the cutscenes CutsceneManager can select: it enables the "cutscene"-tagged object
/// whose name equals the member's name. The code names none of them; a scene's data does.
/// </summary>
public enum Cutscene
{
}
