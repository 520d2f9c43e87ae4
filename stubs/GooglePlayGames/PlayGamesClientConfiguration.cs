// Stand-in for GooglePlayGames.BasicApi.PlayGamesClientConfiguration and its Builder: a plain
// stand-in; the game builds the default configuration and nothing reads it.
namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        private PlayGamesClientConfiguration()
        {
        }

        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}
