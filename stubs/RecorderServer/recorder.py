#!/usr/bin/env python3
# Stands in for a recording server's command service (recordercommandservice.asmx, a host server)
# on 127.0.0.1:<port>: answers the one SOAP operation the plug-ins call, JPEGGetLive, with a live
# image of the camera drawn by ImageMagick (`convert`) at the requested maximum size, naming the
# camera (from the site file when given) and the time. Point a site's recording server at it with
# a copy of Site.xml whose recorder has host="127.0.0.1" port="<port>" (VIDEOOS_SITE_XML).
#   python3 recorder.py <port> [site.xml]
import base64
import datetime
import re
import subprocess
import sys
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

NS = "http://videoos.net/2/XProtectCSRecorderCommand"
NAMES = {}
if len(sys.argv) > 2:
    for item in ET.parse(sys.argv[2]).iter("item"):
        NAMES[item.get("id", "").lower()] = item.get("name", "")


def value(body, name):
    m = re.search(r"<(?:\w+:)?%s>([^<]*)</(?:\w+:)?%s>" % (name, name), body)
    return m.group(1) if m else ""


class Recorder(BaseHTTPRequestHandler):
    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")
        if "JPEGGetLive" not in self.headers.get("SOAPAction", "") + body:
            self.send_error(500, "only JPEGGetLive is served")
            return
        device = value(body, "deviceId").lower()
        width, height = max(int(value(body, "maxWidth") or 0), 16), max(int(value(body, "maxHeight") or 0), 16)
        now = datetime.datetime.utcnow()
        label = "%s\n%s" % (NAMES.get(device, device), now.strftime("%H:%M:%S"))
        jpeg = subprocess.run(["convert", "-size", "%dx%d" % (width, height), "xc:#303030", "-fill", "white",
                               "-gravity", "center", "-pointsize", str(max(height // 10, 8)), "-annotate", "0", label,
                               "jpeg:-"], check=True, capture_output=True).stdout
        print("JPEGGetLive %s %dx%d -> %d bytes" % (device, width, height, len(jpeg)), flush=True)
        reply = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap="http://schemas.xmlsoap.org/soap/envelope/">'
                 '<soap:Body><JPEGGetLiveResponse xmlns="%s"><JPEGGetLiveResult><Time>%s</Time><Data>%s</Data>'
                 '</JPEGGetLiveResult></JPEGGetLiveResponse></soap:Body></soap:Envelope>'
                 % (NS, now.strftime("%Y-%m-%dT%H:%M:%S.%fZ"), base64.b64encode(jpeg).decode())).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)


ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Recorder).serve_forever()
