/// <summary>
/// A Ranks with no members of its own; row_place holds these.
/// </summary>
public class Place : Ranks { }
