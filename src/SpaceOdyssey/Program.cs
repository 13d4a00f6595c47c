namespace SpaceOdyssey
{
    /// <summary>
    /// The main class.
    /// </summary>
    internal static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        static void Main(string[] args)
        {
            // The using block disposes the game once Run returns, even if Run throws.
            using (var game = new SpaceOdyssey())
                game.Run();
        }
    }
}
