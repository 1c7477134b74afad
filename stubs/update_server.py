#!/usr/bin/env python3
"""Stand-in for the update server: answers every GET on 127.0.0.1:PORT with VERSION, the newest
version number. The editor reaches it as its HTTP proxy (http_proxy=http://127.0.0.1:PORT)."""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        body = (sys.argv[2] + "\n").encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
