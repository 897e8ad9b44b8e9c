// Stand-in for the platform's services; see StandInServer.
RenlaTo.Platform.StandIn.StandInServer.Create(args).App.Run();
