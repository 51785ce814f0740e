namespace Plinko
{
    public static class Program
    {
        /// <summary>
        /// Runs the game, with the mouse standing in for the phone's touch screen.
        /// </summary>
        static void Main()
        {
            using (Plinko game = new Plinko())
            {
                // Passes the left mouse button to TouchPanel as a single finger.
                game.Components.Add(new MouseTouchScreen(game));
                game.Run();
            }
        }
    }
}
