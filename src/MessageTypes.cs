/// <summary>
/// Message kinds; SOCIAL_LOGIN, with value 0, is the only member.
/// </summary>
public enum MessageTypes
{
    SOCIAL_LOGIN
}
