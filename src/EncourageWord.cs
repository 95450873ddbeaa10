/// <summary>Words shown when one move removes 10+, 15+ or 20+ balls.</summary>
public class EncourageWord
{
    public string[] word1 = { "Good!", "Nice!", "Cool!" };
    public string[] word2 = { "Great!", "Excellent!", "Wonderful!" };
    public string[] word3 = { "Amazing!", "Fantastic!", "Unbelievable!" };
}
