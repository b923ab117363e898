#!/usr/bin/env python3
# Stands in for the video keyboard (a device, part 008): listens on 127.0.0.1:<port> as a
# serial-to-network bridge of the keyboard would, waits for the keyboard handler to connect
# (BOSCHKBD_PORT=127.0.0.1:<port>), writes the frames read from stdin one a line ("[K58]",
# "[K-58]", "[J+03+02+00]", "[S20]", "[D1]"; a line "wait <seconds>" pauses, "#" starts a comment)
# and prints each LED frame the handler sends back ("[L<key>,<state>]").
#   python3 keyboard.py <port> < frames.txt
import re
import socket
import sys
import threading
import time


def print_leds(conn):
    data = b""
    while True:
        chunk = conn.recv(256)
        if not chunk:
            return
        data += chunk
        for frame in re.findall(rb"\[[^\]]*\]", data):
            print("  keyboard LED " + frame.decode("ascii"), flush=True)
        data = data[data.rfind(b"]") + 1:]


def main():
    port = int(sys.argv[1])
    server = socket.socket(socket.AF_INET, socket.SOCK_STREAM)
    server.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    server.bind(("127.0.0.1", port))
    server.listen(1)
    server.settimeout(60)
    conn, _ = server.accept()
    print("keyboard connected", flush=True)
    threading.Thread(target=print_leds, args=(conn,), daemon=True).start()
    for line in sys.stdin:
        line = line.strip()
        if not line or line.startswith("#"):
            continue
        if line.startswith("wait "):
            time.sleep(float(line.split()[1]))
            continue
        print("keyboard sends " + line, flush=True)
        conn.sendall(line.encode("ascii"))
        time.sleep(0.2)
    time.sleep(1)
    conn.close()


main()
