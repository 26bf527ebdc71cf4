#!/usr/bin/env python3
"""Stand-in for the error-upload web service (UploadErrorService, SOAP 1.1).

The real service can't be had here. This one listens on 127.0.0.1, answers
HelloWorld, UploadText and UploadError, appends every text it receives to a
file and answers true. A GET answers 200, as the program's reachability check
expects.

usage: UploadErrorService.py PORT RECEIVED_FILE
"""
import re
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from xml.sax.saxutils import escape, unescape

NS = "http://tempuri.org/"


def field(body, name):
    m = re.search(r"<(?:\w+:)?%s[^>]*>(.*?)</(?:\w+:)?%s>" % (name, name), body, re.S)
    return unescape(m.group(1)) if m else ""


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        self.answer(200, "text/plain", "UploadErrorService")

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")
        action = self.headers.get("SOAPAction", "").strip('"').rsplit("/", 1)[-1]
        if action == "HelloWorld":
            result = "Hello World"
        elif action in ("UploadText", "UploadError"):
            with open(self.server.received, "a", encoding="utf-8") as f:
                f.write("%s\t%s\t%s\n" % (action, field(body, "type"), field(body, "txt")))
            result = "true"
        else:
            self.answer(500, "text/plain", "unknown action")
            return
        xml = ('<?xml version="1.0" encoding="utf-8"?>'
               '<soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/"><soap:Body>'
               '<{0}Response xmlns="{1}"><{0}Result>{2}</{0}Result></{0}Response>'
               '</soap:Body></soap:Envelope>').format(action, NS, escape(result))
        self.answer(200, "text/xml; charset=utf-8", xml)

    def answer(self, code, ctype, text):
        data = text.encode("utf-8")
        self.send_response(code)
        self.send_header("Content-Type", ctype)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    server = HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    server.received = sys.argv[2]
    server.serve_forever()
