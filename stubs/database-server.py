#!/usr/bin/env python3
"""Stand-in for the cleaner databases' download host, for DatabaseUpdateService under Mono.

Serves FOLDER/Winapp2.ini and FOLDER/Winapp3.ini over HTTPS at the two paths that
DatabaseUpdateService downloads from, on 127.0.0.1, port 443 unless PORT is given:
    python3 stubs/database-server.py FOLDER [PORT]
Before it serves, it sets up this machine so the program's fixed https addresses reach it (needs
root): it adds "127.0.0.1 downloads.example" to /etc/hosts when missing, makes a self-signed
certificate for that name with openssl once (kept in $XDG_CONFIG_HOME/database-server and reused
while valid), and lets Mono trust it with `cert-sync --user`, for the user store under
$XDG_CONFIG_HOME (run it with the same XDG_CONFIG_HOME as the program). It prints "serving" once
it listens; a missing file or any other path answers 404.
"""
import http.server
import os
import ssl
import subprocess
import sys

HOST = "downloads.example"
FILES = {
    "/cleaner/master/Winapp2.ini": "Winapp2.ini",
    "/community/master/Winapp3/Winapp3.ini": "Winapp3.ini",
}

folder = os.path.abspath(sys.argv[1])
port = int(sys.argv[2]) if len(sys.argv) > 2 else 443

with open("/etc/hosts") as f:
    listed = any(HOST in line.split()[1:] for line in f if not line.startswith("#"))
if not listed:
    with open("/etc/hosts", "a") as f:
        f.write(f"127.0.0.1 {HOST}\n")

# One certificate for each settings folder, reused while it is valid for another day: given a new
# certificate of the same name, cert-sync drops the trusted one and adds none.
keys = os.path.join(os.environ.get("XDG_CONFIG_HOME") or os.path.expanduser("~/.config"), "database-server")
os.makedirs(keys, exist_ok=True)
cert, key = os.path.join(keys, "cert.pem"), os.path.join(keys, "key.pem")
if subprocess.run(["openssl", "x509", "-checkend", "86400", "-noout", "-in", cert],
                  capture_output=True).returncode != 0 or not os.path.isfile(key):
    subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "825",
                    "-keyout", key, "-out", cert, "-subj", f"/CN={HOST}",
                    "-addext", f"subjectAltName=DNS:{HOST}"], check=True, capture_output=True)
subprocess.run(["cert-sync", "--user", cert], check=True, capture_output=True)


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        name = FILES.get(self.path)
        path = os.path.join(folder, name) if name else None
        if not path or not os.path.isfile(path):
            self.send_error(404)
            return
        with open(path, "rb") as f:
            body = f.read()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


server = http.server.ThreadingHTTPServer(("127.0.0.1", port), Handler)
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain(cert, key)
server.socket = context.wrap_socket(server.socket, server_side=True)
print("serving", flush=True)
server.serve_forever()
