# Stand-in for the maker's update notice server: serves a notice file over HTTP at every path
# (so also at the path of jcFactory's UPDATEINFOURL). Usage: python3 serve.py [notice.xml] [port]
import sys, os
from http.server import HTTPServer, BaseHTTPRequestHandler

path = sys.argv[1] if len(sys.argv) > 1 else os.path.join(os.path.dirname(os.path.abspath(__file__)), "notice.xml")
port = int(sys.argv[2]) if len(sys.argv) > 2 else 80

class Notice(BaseHTTPRequestHandler):
    def do_GET(self):
        with open(path, "rb") as f:
            body = f.read()
        self.send_response(200)
        self.send_header("Content-Type", "text/xml")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

HTTPServer(("127.0.0.1", port), Notice).serve_forever()
