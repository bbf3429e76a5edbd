#!/usr/bin/env python3
"""Stand-in for AL-MARS's release server (downloads.example), for loopback use only.

Usage: release-server.py FOLDER PORT   (PORT 0 picks a free port; the address is printed)

Serves FOLDER/stable/al-mars-loader.exe as /downloads/al-mars-loader.exe and
FOLDER/beta/al-mars-loader.exe as /downloads/beta/al-mars-loader.exe, and next to each its
al-mars-release.json manifest, computed on every request from the installer served: its SHA-256,
its size, and the channel, version and date in the AL-MARS/AL-MARS-VERSION.JSON of the payload ZIP
that the installer embeds. A missing installer answers 404. Point the programs at it with
AL_MARS_DOWNLOADS=http://127.0.0.1:PORT.
"""
import hashlib, http.server, io, json, os, struct, sys, zipfile

FOLDER = sys.argv[1]
ROUTES = {"/downloads/": "stable", "/downloads/beta/": "beta"}


def manifest(data):
    # The payload ZIP sits inside the .exe: its end record gives the central directory's size and
    # offset, hence where the ZIP starts.
    end = data.rfind(b"PK\x05\x06")
    size, offset, comment = struct.unpack("<IIH", data[end + 12:end + 22])
    with zipfile.ZipFile(io.BytesIO(data[end - size - offset:end + 22 + comment])) as payload:
        info = json.loads(payload.read("AL-MARS/AL-MARS-VERSION.JSON").decode("utf-8-sig"))
    return {"Channel": info["Channel"], "Version": info["Version"], "ReleaseDate": info["ReleaseDate"],
            "InstallerSha256": hashlib.sha256(data).hexdigest(), "InstallerBytes": len(data)}


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        folder, name = self.path.rsplit("/", 1)
        channel = ROUTES.get(folder + "/")
        path = os.path.join(FOLDER, channel or "", "al-mars-loader.exe")
        if channel is None or name not in ("al-mars-release.json", "al-mars-loader.exe") or not os.path.isfile(path):
            return self.send_error(404)
        with open(path, "rb") as f:
            body = f.read()
        if name == "al-mars-release.json":
            body = json.dumps(manifest(body)).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "application/json" if name.endswith(".json") else "application/octet-stream")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


server = http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[2])), Handler)
print("Serving %s on http://127.0.0.1:%d" % (FOLDER, server.server_address[1]), flush=True)
server.serve_forever()
