#!/usr/bin/env python3
"""Stand-in for the metrics server: an HTTP collector on 127.0.0.1 that takes the posts sent
through it as a proxy, and appends each to a file as one line: the URL, a tab, the body.
Usage: metrics.py PORT FILE"""
import http.server
import sys


class Collector(http.server.BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        with open(sys.argv[2], "ab") as f:
            f.write(self.path.encode() + b"\t" + body + b"\n")
        self.send_response(200)
        self.send_header("Content-Length", "0")
        self.end_headers()

    def log_message(self, *args):
        pass


http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Collector).serve_forever()
