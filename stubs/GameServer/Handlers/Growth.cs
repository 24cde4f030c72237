// Stand-in for the game's servers: the requests of the growth jobs (see RegisterHandlers in GameServer.cs).
using ixtador;

public partial class GameServer
{
    void RegisterGrowth()
    {
    }
}
