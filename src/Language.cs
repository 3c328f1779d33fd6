/// <summary>
/// Lists five language codes, each pinned to an explicit integer value.
/// </summary>
public enum Language {
	de = 0,
	fr = 1,
	it = 2,
	en = 3,
	es = 4,
}
