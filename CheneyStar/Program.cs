namespace CheneyStar
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // Disposes the game once Run returns, including after ExitGame.
            using (CheneyGame game = new CheneyGame())
            {
                game.Run();
            }
        }
    }
}
