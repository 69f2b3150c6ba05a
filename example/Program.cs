// Runs the game with console input and output, one command a line.
Game.Run(System.Console.In, System.Console.Out);
