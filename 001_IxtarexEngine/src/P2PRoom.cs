/*
 * Wraps a Room found by LAN discovery so it can be listed and joined. Host and Players read the
 * room's name and member count. Connect builds a remote ClientLink aimed at the room's controller
 * host and port, with both the reliable and the unreliable channel enabled, and then passes it to
 * the world's client.
 */
namespace Ixtarex.Engine
{
    using System;
    using System.ComponentModel;
    using System.Threading;
    using System.Net.Sockets;
    using Ixtarex.Util;
    using ThreadPool = Ixtarex.Util.ThreadPool;

    using Ixtarex.OnlinePlatform;

    using CancellationTokenSource = System.Threading.CancellationTokenSource;

    public class P2PRoom
    {
        private World world;

        public P2PRoom(Room room, World world)
        {
            Room = room;
            // Set when the object is built; the internal setter lets other engine code update it
            // later.
            LastRefreshTime = DateTime.Now;

            this.world = world;
        }

        internal Room Room { get; set; }

        [Browsable(true)]
        public string Host
        {
            get
            {
                return Room.Name;
            }
        }

        [Browsable(true)]
        public int Players
        {
            get
            {
                return Room.Members.Count;
            }
        }

        internal DateTime LastRefreshTime { get; set; }

        [Verb]
        public void Connect()
        {
            var link = new ClientLink(world.Client, Room.Name);
            link.Settings.ServerIp = Room.ControllerHost;
            link.Settings.ServerPort = Room.ControllerPort;
            link.Settings.ClientMode = ClientComponent.ClientMode.Remote;
            link.Settings.EnableReliableChannel = true;
            link.Settings.EnableUnreliableChannel = true;
            link.Room = Room;
            world.Client.ConnectLink(link); // connect as a remote client
        }
    }
}
