/*
 * Declares the enumerations the game shares: animation modes, game states, map piece kinds and
 * which song is playing.
 */
namespace Cops_N_Robbers
{
    public enum AnimateState
    {
        None,
        PlayOnce,
        PlayLooped,
        PlayBackAndForth,
        Stop,
        StopAtEnd,
        StopAtBeginning
    }
    /// <summary>
    /// In the screens here, slot 0 of Global.gameState holds None or Transition, while slots 1 and
    /// 2 hold the current and next scene; EmptyScreen waits for None in slot 1.
    /// </summary>
    public enum GameState
    {
        //Special reserved states
        None,
        Transition,
        Pause,
        Play,
        GameOver,

        //Scene states
        StartScreen,
        GamePlayScreen,
        HighScoreScreen,
        CreditsScreen,
        EditorScreen,
    }
    /// <summary>
    /// One enum covers wall shapes, items such as Money and TNT, and actors such as Player and the
    /// cops.
    /// </summary>
    public enum MapPiece
    {
        None,
        Center,
        CenterAloneBig,
        CenterAloneSmall,
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight,

        CornerTopLeft,
        CornerTopRight,
        CornerBottomLeft,
        CornerBottomRight,

        HorizontalTop,
        HorizontalBottom,

        VerticalLeft,
        VerticalRight,

        JunctionUp,
        JunctionDown,
        JunctionLeft,
        JunctionRight,

        SingleCornerTopLeft,
        SingleCornerTopRight,
        SingleCornerBottomLeft,
        SingleCornerBottomRight,

        SingleWallVertical,
        SingleWallHorizontal,

        SingleEndCapUp,
        SingleEndCapDown,
        SingleEndCapLeft,
        SingleEndCapRight,

        SingleTUp,
        SingleTDown,
        SingleTLeft,
        SingleTRight,

        SingleCross,

        Money,
        Coin,
        StreetLight,
        PoliceStation,
        TNT,
        TNT_lit,

        Player,
        Cop1,
        Cop2,
        Cop3,
        Cop4,
        Cop5,
        SundayDriver
    }
    public enum SongPlaying
    {
        /// <summary>
        /// Explicit values 0 to 2 keep these fixed when the enum is cast to or from int.
        /// </summary>
        StartScreen = 0,
        GamePlayScreen = 1,
        NewLevel = 2
    }
}
