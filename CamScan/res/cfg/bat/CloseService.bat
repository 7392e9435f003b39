@echo off
rem Run before the program starts: closes a camera service that would hold the camera. The virtual camera needs none.
echo No camera service to close.
