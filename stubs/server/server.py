#!/usr/bin/env python3
"""Stand-in for the app's servers (remote config, server notices, rate rules).

Serves the files under data/<host>/<path> to the requests the app sends through the standard
http_proxy setting, so no URL in the code changes. Answers a conditional GET (If-Modified-Since)
with 304 when the file has not changed. Usage: server.py [port] (default 8765).
"""
import email.utils
import http.server
import os
import sys
import urllib.parse

ROOT = os.path.join(os.path.dirname(os.path.abspath(__file__)), 'data')


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        host = url.hostname or self.headers.get('Host', '').split(':')[0]
        path = os.path.normpath(os.path.join(ROOT, host, urllib.parse.unquote(url.path).lstrip('/')))
        if not path.startswith(ROOT + os.sep) or not os.path.isfile(path):
            self.send_error(404)
            return
        modified = int(os.path.getmtime(path))
        since = self.headers.get('If-Modified-Since')
        if since and email.utils.parsedate_to_datetime(since).timestamp() >= modified:
            self.send_response(304)
            self.end_headers()
            return
        with open(path, 'rb') as f:
            data = f.read()
        self.send_response(200)
        self.send_header('Content-Type', 'application/json')
        self.send_header('Content-Length', str(len(data)))
        self.send_header('Last-Modified', email.utils.formatdate(modified, usegmt=True))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, format, *args):
        pass


if __name__ == '__main__':
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8765
    http.server.ThreadingHTTPServer(('127.0.0.1', port), Handler).serve_forever()
