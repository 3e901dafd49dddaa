using System.Collections.Generic;
using Gravity.ColorRoad;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's start, on an object kept across scenes: links the client with the local server,
/// starts the game and loads the main menu; then serves the queued requests once a frame, and ends
/// the game at quit.
/// </summary>
public class Launcher : MonoBehaviour
{
    private ServerServiceWrapper serverService;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        LocalServerService server = LocalServerService.Instance;
        serverService = new ServerServiceWrapper(server);
        ClientService.Instance.ServerService = serverService;
        server.clientService = ClientService.Instance;

        // The client's mirrors listen to the pushes, and hold the saved data before BeginGame,
        // which compares today with the player's last start.
        _ = PlayerCharacter.Instance;
        _ = BagManager.Instance;
        server.Init();
        server.GetPlayerData();
        server.GetInventoryData();
        server.GetStateData();
        server.BeginGame();

        SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// A request made in a frame is served in the next one.
    /// </summary>
    private void Update()
    {
        Queue<System.Action> queue = serverService.GetQueue();
        while (queue.Count > 0)
            queue.Dequeue()();
    }

    private void OnApplicationQuit()
    {
        LocalServerService.Instance.EndGame();
        LocalServerService.Instance.Shutdown();
    }
}
