"""SMTP server for the tests and the example, on aiosmtpd (Debian's python3-aiosmtpd): AUTH LOGIN
without TLS, accepted for USER:PASSWORD only. Usage: smtp_server.py PORT USER PASSWORD"""
import sys
import threading

from aiosmtpd.controller import Controller
from aiosmtpd.handlers import Sink
from aiosmtpd.smtp import AuthResult

port, user, password = int(sys.argv[1]), sys.argv[2].encode(), sys.argv[3].encode()


def authenticate(server, session, envelope, mechanism, data):
    return AuthResult(success=(data.login, data.password) == (user, password))


Controller(Sink(), hostname="127.0.0.1", port=port, authenticator=authenticate,
           auth_require_tls=False).start()
threading.Event().wait()
