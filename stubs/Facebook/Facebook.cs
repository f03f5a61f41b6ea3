// Stand-in for Facebook.Unity's IResult and AccessToken as plain types: nothing in the game calls Facebook.
namespace Facebook.Unity
{
    public interface IResult
    {
    }

    public class AccessToken
    {
    }
}
