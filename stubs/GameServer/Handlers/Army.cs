// Stand-in for the game's servers: the requests of the army jobs (see RegisterHandlers in GameServer.cs).
using ixtador;

public partial class GameServer
{
    void RegisterArmy()
    {
    }
}
