/// <summary>
/// The two editions; the scripts also call Bradenex BRADENEX and PC.
/// </summary>
public enum Version
{
    RENTEVAN,
    Bradenex,
    BRADENEX = Bradenex,
    PC = Bradenex
}
